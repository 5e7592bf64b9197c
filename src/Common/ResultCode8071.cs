namespace ObteLix.O2O.Common
{
    public class ResultCode8071
    {
        /// <summary>
        /// This carries request data plus Sign for a third-party payment call. MD5Key signs on the
        /// server and is never sent to the client.
        /// </summary>
        public string Url { get; set; }
        public string ServerAddress { get; set; }
        public string PrecinctShortName { get; set; }
        public string HouseShortName { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string MD5Key { get; set; }
        public string NWPartner { get; set; }
        public string CustomerName { get; set; }
        public string RequestData { get; set; }
        public string Sign { get; set; }

    }
}
