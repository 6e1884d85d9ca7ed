using System;
using System.Collections.Generic;

using RentaZo.Common;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework {
	/// <summary>
	/// Controls store additinal settings in a dictionary. These states are serialized per control in this class.
	/// </summary>
	public class ControlStates {
		/// <summary>
		/// The instance is created lazily without locking, so it should only be accessed from one
		/// thread.
		/// </summary>
		private static ControlStates instance;

		/// <summary>
		/// Dictionariy containint the control states.
		/// Key is the control id.
		/// Value is the dictionariy containing control states.
		/// </summary>
		private Dictionary<string, Dictionary<string, object>> controls;
		public Dictionary<string, Dictionary<string, object>> Controls { get { return controls; } set { controls = value; } }

		/// <summary>
		/// Private constructor for singleton lazy loaded instance.
		/// </summary>
		private ControlStates() {
			controls = new Dictionary<string, Dictionary<string, object>>();
		}

		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static ControlStates Instance {
			get {
				if (instance == null) {
					instance = new ControlStates();
					// The loaded dictionary replaces the empty one the constructor made.
					instance.controls = loadControlStates();
				}
				return instance;
			}
		}

		/// <summary>
		/// Loads the states dictionary from a file.
		/// </summary>
		/// <returns>new instance initializer</returns>
		private static Dictionary<string, Dictionary<string, object>> loadControlStates() {
			Dictionary<string, Dictionary<string, object>> res =
				(Dictionary<string, Dictionary<string, object>>)ConfigManager.LoadObjectFromBinaryFile(
				"DockLayoutControlStates", typeof(Dictionary<string, Dictionary<string, object>>));
			// A missing or unreadable file gives an empty set of states.
			if (res == null) {
				res = new Dictionary<string, Dictionary<string, object>>();
			}
			return res;
		}

		/// <summary>
		/// Saves the states in the internal dictionary to a file.
		/// </summary>
		public void Save() {
			// The states are written to the same binary file they are loaded from.
			ConfigManager.SaveObjectToBinaryFile("DockLayoutControlStates", controls);
		}

		/// <summary>
		/// Determines whether there are states associated with this control.
		/// </summary>
		/// <param name="key">key to check</param>
		/// <returns><c>true</c> if found; <c>false</c> otherwise</returns>
		public bool ContainsControl(string key) {
			return controls.ContainsKey(key);
		}

		/// <summary>
		/// Appends a new control states to the dictionary by key.
		/// </summary>
		/// <param name="key">Unique id for a control</param>
		/// <returns>Created dictionary for the control</returns>
		public Dictionary<string, object> CreateControl(string key) {
			Dictionary<string, object> dic = new Dictionary<string,object>();
			// This throws if the key already exists; check ContainsControl first.
			controls.Add(key, dic);
			return dic;
		}

		/// <summary>
		/// Deletes the control states associated with the specified dock layout.
		/// </summary>
		/// <param name="dockLayout">The dock layout.</param>
		public void DeleteControlStatesForLayout(DockLayout dockLayout) {
			// Keys are collected first because the dictionary cannot be changed while it is
			// enumerated.
			List<string> toremove = new List<string>();
			foreach (KeyValuePair<string, Dictionary<string, object>> pair in controls) {
				// This is a prefix match, so a layout whose name begins with another layout's name
				// loses that layout's states too.
				if (pair.Key.StartsWith(dockLayout.UniqueName)) {
					toremove.Add(pair.Key);
				}
			}
			foreach (string key in toremove) {
				controls.Remove(key);
			}
		}
	}
}
