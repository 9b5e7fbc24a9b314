namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Tags of the client requests, each starting with a colon
    /// </summary>
    public class ClientRequest
    {

        #region constants

        #region Extensions to identify the Client Request folder name

        public const string INDEX = ":INDEX";
        public const string RESET = ":ResetVariables";
        public const string LOAD_DLL = ":LoadDll";
        public const string SEARCH = ":Search";
        public const string CREATE = ":CreateInstance";
        public const string IS_INSTANTIATED = ":IsSearchObjectInstantiated";
        public const string GETLIST_OF_FIELDS = ":GetListOfFieldsForIndexing";
        public const string GETLIST_FROM_XML = ":GetDllNameAndCategoryFromXmlFile";
        #endregion

        /// <summary>
        /// Marks the parameters of a request
        /// </summary>
        public const string PARAMS = ":PARAMS";

        #endregion

    }

}
