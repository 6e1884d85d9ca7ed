/*
 * Pairs a name string with a value string. The one-argument constructor uses the name as the value
 * too, so new NameValueItem("x") has both Name and Value equal to "x".
 */
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Localizer;
using RentaZo.Controls;
using RentaZo.Networking;
using RentaZo.Networking.Client;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.TranslationMemory
{
	internal class NameValueItem
	{
		public string Name{get;set;}
		
		public string Value{get;set;}

		public NameValueItem(string name)
		{
			this.Name = name;
			Value = name;
		}

        public NameValueItem(string name, string value)
        {
            this.Name = name;
            Value = value;
        }
	}
}
