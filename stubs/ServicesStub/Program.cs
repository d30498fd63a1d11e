// SKELETON
namespace ServicesStub { static class Program { static void Main(string[] args) { } } }
