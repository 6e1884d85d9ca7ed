/*
 * Resource descriptor that adds nothing to ResourceInfoWithLangPair. Its one constructor passes
 * identity, naming, flags, storage location, operation state and result, remote and publish info,
 * the timestamp and both language codes straight to the base class.
 */
using System;

using RentaZo.Common.ResFx;
using RentaZo.Common;


namespace RentaZo.TranslationEnvironment.VeldeViklation
{  
    public class VeldeViklationInfo : ResourceInfoWithLangPair
    {
        public VeldeViklationInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault, string directory, string fileName, OperationState operationState, ResultInfo lastOperationResultInfo, RemoteResourceInfo remoteInfo, bool isPublished, DateTime timeStamp, string sourceLanguageCode, string targetLanguageCode)
            : base(guid, name, description, isReadonly, isDefault, directory, fileName, operationState, lastOperationResultInfo, remoteInfo, isPublished, timeStamp, sourceLanguageCode, targetLanguageCode)
        {}
    }
}
