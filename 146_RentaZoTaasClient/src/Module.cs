// The module manager (105 ModuleManager) loads an add-in assembly by this attribute: its class is the plug-in's director.
[assembly: RentaZo.Addins.Common.Framework.Module(ModuleName = "TaasClient", ClassName = "RentaZo.TaasClient.TaasDirector")]
