/*
 * Serializable request parameter that carries one flag, ForceUpdateDictionaryList, fixed at
 * construction.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class GetHunspellConfigParam
    {
        public readonly bool ForceUpdateDictionaryList;

        public GetHunspellConfigParam(bool forceUpdateDictionaryList)
        {
            ForceUpdateDictionaryList = forceUpdateDictionaryList;
        }
    }
}
