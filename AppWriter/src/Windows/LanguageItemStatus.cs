/*
 * Online is zero, so a default LanguageItemStatus is Online.
 */
namespace AppWriter.Windows
{
    public enum LanguageItemStatus
    {
        Online,
        Downloading,
        Offline
    
    
    }
}
