using System;
using AppWriter.Properties;

namespace AppWriter.Configuration
{
    /// <summary>
    /// The persisted user settings (Properties.Settings.Default); every setter saves at once.
    /// </summary>
    public class AppWriterConfiguration
    {
        private static Settings S => Settings.Default;

        public DateTime UpdateRemindDate { get => S.UpdateRemindDate; set { S.UpdateRemindDate = value; S.Save(); } }
        public string SessionId { get => S.SessionId; set { S.SessionId = value; S.Save(); } }
        public string ProfileName { get => S.ProfileName; set { S.ProfileName = value; S.Save(); } }
        public string MachineId { get => S.MachineId; set { S.MachineId = value; S.Save(); } }
        public string CultureCode { get => S.CultureCode; set { S.CultureCode = value; S.Save(); } }
        public string ServicesUrl { get => S.ServicesUrl; set { S.ServicesUrl = value; S.Save(); } }
    }
}
