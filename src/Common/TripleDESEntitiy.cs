namespace ObteLix.O2O.Common
{
    /// <summary>
    /// TripleDES实体.
    /// </summary>
    public class TripleDESEntitiy
    {
        /// <summary>
        /// 密钥.
        /// </summary>
        string key;

        /// <summary>
        /// 需要加密的内容.
        /// </summary>
        string encryptContent;

        /// <summary>
        /// 需要解密的内容.
        /// </summary>
        string decryptContent;


        /// <summary>
        /// 密钥
        /// </summary>
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// 需要加密的内容.
        /// </summary>
        public string EncryptContent
        {
            get { return encryptContent; }
            set { encryptContent = value; }
        }

        /// <summary>
        /// 需要解密的内容.
        /// </summary>
        public string DecryptContent
        {
            get { return decryptContent; }
            set { decryptContent = value; }
        }
    }
}
