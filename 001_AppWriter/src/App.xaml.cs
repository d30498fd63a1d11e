// SKELETON
namespace AppWriter
{
    public partial class App : System.Windows.Application { }
}
