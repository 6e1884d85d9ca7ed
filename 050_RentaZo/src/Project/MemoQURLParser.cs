using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace RentaZo.Project
{
	/// <summary>
	/// Holds one name/value pair from the query string, taken as raw text with no URL decoding.
	/// </summary>
	public class ParameterUnit
	{
		private string paramName;
		private string paramValue;
		
		public string ParamName
		{
			get { return paramName; }
		}
		
		public string ParamValue
		{
			get { return paramValue; }
		}
		
		public ParameterUnit(string nameOfTheParan, string valueOfTheParam)
		{
			paramName = nameOfTheParan;
			paramValue = valueOfTheParam;
		}
	}
	
	public class FunctionUnit
	{
		private string commandName;
		private string functionName;
		private bool paramsRequired;
		private List<ParameterUnit> parameters;
		
		public string CommandName
		{
			get { return commandName; }
		}
		
		public string FunctionName
		{
			get { return functionName; }
		}
		
		public bool ParamsRequired
		{
			get { return paramsRequired; }
		}
		
		public List<ParameterUnit> Parameters
		{
			get { return parameters; }
		}
		
		public FunctionUnit(string nameOfTheCommand, string nameOfTheFunction, bool paramsReq, List<ParameterUnit> actParams)
		{
			commandName = nameOfTheCommand;
			functionName= nameOfTheFunction;
			paramsRequired = paramsReq;
			parameters = actParams;
		}
	}
	
	public class MemoQURLParser
	{
		//Initializing variables and data structures
		private string rawString;
		private Dictionary<string, FunctionUnit> supportedFunctions;
		private List<ParameterUnit> currentParams;
		private string currentCommansID = "";
		
		//Initializing method
		
		public MemoQURLParser(string cmdLineArg)
		{
			rawString = cmdLineArg;
			supportedFunctions = initializeSupportedFunctions();
			// Parsing and dispatch run when ExecuteCommand is called.
		}
		
		//Re-exectuting the handling of the command line arguments
		public void ExecuteCommand()
		{
			processRawString();
		}
		
		//Method for reading the command argument text and calling the appropriate function
		private void processRawString()
		{
			//Using the built-in c# URI parser for creating objects of the requested commands and their parameters
			Uri myUri = new Uri(rawString);
			
			//Identifying the requested function/command based on the raw text of the command
			string rawCommand = "";
			
			foreach(string s in myUri.Segments)
			{
				rawCommand += s;
			}
			
			currentCommansID = rawCommand.Replace("/", "");
			
			//Checking if the command is among the supported functions/commands
			if (!supportedFunctions.ContainsKey(currentCommansID))
			{
				MessageBox.Show(RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm, "The requested command is not supported currently by rentaZo.", "Not supported", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			
			//Creating the parameters
			
			if (supportedFunctions[currentCommansID].ParamsRequired && myUri.Query != null && myUri.Query != "")
			{
				// Started anew only when the command requires parameters and a query is present;
				// otherwise the previous list, or null, stays in place.
				currentParams = new List<ParameterUnit>();
				
				//Getting the raw parameter string of the command
				string rawParams = myUri.Query.Substring(1); //we need to eliminate the "?";
				
				//Splitting the parameter string based on the parameter separating character: &
				string[] paramArray = rawParams.Split('&');
				
				//We have to iterate the array containing the parameters of the command to create the parameters
				
				foreach(string s in paramArray)
				{
					string[] commandParams = s.Split('=');
					
					//Sanity check: a parameter can consist of max 2 strings, otherwise there was an error
					
					if (commandParams.Length == 2)
					{
						ParameterUnit temp = new ParameterUnit(commandParams[0], commandParams[1]);
						currentParams.Add(temp);
					}
					else
					{
						MessageBox.Show(RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm, "The syntax of the requested command contains errors.", "Syntax error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
			}
			
			List<object> currentParamList = new List<object>();
				
				// currentParams is a field and is never cleared, so a later run without a query
				// reuses the previous run's values.
				if (currentParams != null)
				{
					foreach (ParameterUnit p in currentParams)
					{
						currentParamList.Add(p.ParamValue);
					}
				}
				
			//Getting the method registered with the specific command
			Type myType = this.GetType();
			MessageBox.Show(supportedFunctions[currentCommansID].FunctionName);
			// Lookup is by the registered FunctionName, including non-public instance methods, so
			// each entry must match a method declared on this class; when none matches, the
			// command is silently ignored.
			MethodInfo method = myType.GetMethod(supportedFunctions[currentCommansID].FunctionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			
			if (method == null)
			{
				return;
			}
				
			//Invoking the method registered with the requested command with it's parameters
			method.Invoke(this, currentParamList.Count() == 0 ? null : currentParamList.ToArray());
		}
		
		//Method for initializing the dictionary containing the supported functions/commands
		private static Dictionary<string, FunctionUnit> initializeSupportedFunctions()
		{
			Dictionary<string, FunctionUnit> temp = new Dictionary<string, FunctionUnit>()
			{
				{"asiaonlinemanage", new FunctionUnit("asiaonlinemanage", "handleAO", false, null)},
				{"configurationandloggingmanage", new FunctionUnit("configurationandloggingmanage", "handleConfig", false, null)},
				{"corpusindexingmanage", new FunctionUnit("corpusindexingmanage", "handleCorpusIndexing", false, null)},
				{"defaulrserverresourcesmanage", new FunctionUnit("defaulrserverresourcesmanage", "handleDefaultServerResources", false, null)},
				{"documentcheckoutandopen", new FunctionUnit("documentcheckoutandopen", "handleDocCheckoutAndOpen", true, new List<ParameterUnit>())},
				{"elmlicensesmanage", new FunctionUnit("elmlicensesmanage", "handleELMLicenses", false, null)},
				{"groupmanagementmanage", new FunctionUnit("groupmanagementmanage", "handleGroupManagement", false, null)},
				{"performancecountermanage", new FunctionUnit("performancecountermanage", "handlePerfCounters", false, null)},
				{"projectcheckout", new FunctionUnit("projectcheckout", "handleProjectCheckout", true, new List<ParameterUnit>())},
				{"projectdownload", new FunctionUnit("projectdownload", "handleProjectDownload", true, new List<ParameterUnit>())},
				{"projectmanage", new FunctionUnit("projectmanage", "handleProjectManage", true, new List<ParameterUnit>())},
				{"servermanage", new FunctionUnit("servermanage", "handleServerManage", false, null)},
				{"singlesignonmanage", new FunctionUnit("singlesignonmanage", "handleSSO", false, null)},
				{"tmrepositoryintegrationmanage", new FunctionUnit("tmrepositoryintegrationmanage", "handleTMRepo", false, null)},
				{"usermanagementmanage", new FunctionUnit("usermanagementmanage", "handleUserManage", false, null)},
				{"webinterfacemanage", new FunctionUnit("webinterfacemanage", "handleWebInterface", false, null)}
			};
			
			return temp;
		}
		
		//Method for checking if the given paramater is a possible URL
		public bool CanBeInterpretedAsAnURL()
		{
			if (rawString == null || rawString == "")
			{
				return false;
			}
			
			// Text that is not an absolute URI returns false.
			Uri myUri;
			if (!Uri.TryCreate(rawString, UriKind.Absolute, out myUri))
			{
				return false;
			}
			
			// The scheme comparison ignores case, so "RentaZo:" and "rentazo:" are both accepted.
			if (myUri.Scheme == null || myUri.Scheme == "" || myUri.Scheme.ToLower() != "rentazo")
			{
				return false;
			}
			
			return true;
		}
		
		//Delegated methods for handling specific commands
		
		private void handleAO()
		{
			MessageBox.Show("handleAO");
		}
	}
}
