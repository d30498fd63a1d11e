// SKELETON
using System;
namespace AppWriter.Configuration
{
    public class AppWriterConfiguration
    {
        public DateTime UpdateRemindDate { get; set; }
        public string SessionId { get; set; }
        public string ProfileName { get; set; }
        public string MachineId { get; set; }
        public string ServicesUrl { get; set; }
    }
}
