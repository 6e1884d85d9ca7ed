/*
 * Groups five option blocks of a project (plugins, QA, workflow, resources and documents) into one
 * readonly container. Each block is stored by reference as passed and may be null, since the
 * constructor checks nothing. No Order is set on the members, so DataContractSerializer writes
 * them in alphabetical order, starting with DocumentOptions, rather than in declaration order.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class ProjectOptions
    {
        [DataMember]
        public readonly PluginOptions PluginOptions;
        [DataMember]
        public readonly QAOptions QAOptions;
        [DataMember]
        public readonly WorkflowOptions WorkflowOptions;
        [DataMember]
        public readonly ResourceOptions ResourceOptions;
        [DataMember]
        public readonly DocumentOptions DocumentOptions;

        public ProjectOptions(PluginOptions pluginOptions, QAOptions qAOptions, WorkflowOptions workflowOptions, ResourceOptions resourceOptions, DocumentOptions documentOptions)
        {
            PluginOptions = pluginOptions;
            QAOptions = qAOptions;
            WorkflowOptions = workflowOptions;
            ResourceOptions = resourceOptions;
            DocumentOptions = documentOptions;
        }
    }
}
