
/*
 * Records an owner ID, a byte action code and five strings: device name, device OS, OS version,
 * app name and app version. Each property simply reads or writes its private field.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class QueryCode8039
    {
        private int ownerID;
        /// <summary>
        /// A byte, so only values 0 through 255 fit. What each value means is not defined in this
        /// class.
        /// </summary>
        private byte operationAction;
        private string deviceName;
        private string deviceOS;
        /// <summary>
        /// Stored as given, null until set, and never compared with other versions here.
        /// </summary>
        private string oSVersion;
        private string appName;
        private string appVersion;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public byte OperationAction
        {
            get { return operationAction; }
            set { operationAction = value; }
        }
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }
        public string DeviceOS
        {
            get { return deviceOS; }
            set { deviceOS = value; }
        }
        public string OSVersion
        {
            get { return oSVersion; }
            set { oSVersion = value; }
        }
        public string AppName
        {
            get { return appName; }
            set { appName = value; }
        }
        public string AppVersion
        {
            get { return appVersion; }
            set { appVersion = value; }
        }
    }
}
