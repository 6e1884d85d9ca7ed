/*
 * Minimal IEnvironment that keeps the UI language and forwards plugin availability notifications
 * to the AvailabilityChanged delegate. Resource lookup and TMX segment conversion throw
 * NotSupportedException.
 */
using System;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;




namespace RentaZo.GoogleAdvancedMT
{
	internal class GoogleAdvancedMTEnvironment : IEnvironment
	{
		private string uiLang = "eng";
		/// <summary>
		/// Stays null until someone assigns it, and PluginAvailabilityChanged checks for null, so
		/// raising with no subscriber does nothing.
		/// </summary>
		internal Action AvailabilityChanged;


		public GoogleAdvancedMTEnvironment(string uiLang)
		{
			this.uiLang = uiLang;
		}

		public string UILang
		{
			get
			{
				return this.uiLang;
			}
			set
			{
				this.uiLang = value;
			}
		}

		public string GetResourceString(string pluginId, string key)
		{
			throw new NotSupportedException();
		}

		public Segment ParseTMXSeg(string str)
		{
			throw new NotSupportedException();
		}

		public void PluginAvailabilityChanged()
		{
			if (AvailabilityChanged != null)
			{
				AvailabilityChanged();
			}
		}

		public string WriteTMXSeg(Segment seg)
		{
			throw new NotSupportedException();
		}
	}
}
