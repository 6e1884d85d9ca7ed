/*
 * Binds a command ID to a handler and passes state changes and execution through to the Command
 * that CommandManager returns for that ID. No Command reference is kept: every property, Switch
 * and Set method looks the command up again on each call. When no command exists for the ID,
 * getters and Switch methods return false and setters do nothing. CommandBindingTable is a
 * string-keyed store of bindings that rejects non-string or empty keys and any value that is not a
 * CommandBinding.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// A binding holds at most one handler delegate, chosen by the constructor used, and the
	/// handler kind decides which Execute overload can reach it.
	/// </summary>
	public class CommandBinding
	{
		private CommandHandler commandHandler;
		private CommandHandlerWithParam commandHandlerWithParam;
		/// <summary>
		/// Private, so it can only be set through CreateWithDefaultHandler. When true, both Execute
		/// overloads route to DefaultCommandHandler whether or not a delegate was supplied.
		/// </summary>
		private bool hasDefaultHandler;

		private bool dispatchAlways;

		private string id;

		public bool DispatchAlways
		{
			get
			{
				return dispatchAlways;
			}
			set
			{
				dispatchAlways = value;
			}
		}

		/// <summary>
		/// IsHidden and IsChecked follow the same pattern, so setting a state before the command is
		/// registered is silently lost.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				Command c = CommandManager.Instance.GetCommand( id );
				return c == null ? false : c.IsEnabled;
			}
			set
			{
				Command c = CommandManager.Instance.GetCommand( id );
				if ( c != null )
					c.IsEnabled = value;
			}
		}

		public bool IsHidden
		{
			get
			{
				Command c = CommandManager.Instance.GetCommand( id );
				return c == null ? false : c.IsHidden;
			}
			set
			{
				Command c = CommandManager.Instance.GetCommand( id );
				if ( c != null )
					c.IsHidden = value;
			}
		}

		public bool IsChecked
		{
			get
			{
				Command c = CommandManager.Instance.GetCommand( id );
				return c == null ? false : c.IsChecked;
			}
			set
			{
				Command c = CommandManager.Instance.GetCommand( id );
				if ( c != null )
					c.IsChecked = value;
			}
		}

		public string ID
		{
			get
			{
				return id;
			}
		}

		public delegate bool CommandHandler();

		// This is for commands with parameters.
		public delegate bool CommandHandlerWithParam( object param );

		public CommandBinding( string id, CommandHandler commandHandler )
		{
			this.id = id;
			this.commandHandler = commandHandler;
			this.dispatchAlways = false;
		}

		public CommandBinding( string id )
		{
			this.id = id;
			this.dispatchAlways = false;
		}

		public CommandBinding( string id, CommandHandlerWithParam commandHandlerWithParam )
		{
			this.id = id;
			this.commandHandlerWithParam = commandHandlerWithParam;
			this.dispatchAlways = false;
		}

		/// <summary>
		/// The object initializer can set the private flag because it runs inside the class; no
		/// delegate is stored.
		/// </summary>
		public static CommandBinding CreateWithDefaultHandler( string id )
		{
			return new CommandBinding( id ) { hasDefaultHandler = true };
		}

		public CommandBinding( string id, CommandHandler commandHandler, bool dispatchAlways )
		{
			this.id = id;
			this.commandHandler = commandHandler;
			this.dispatchAlways = dispatchAlways;
		}

		public CommandBinding( string id, CommandHandlerWithParam commandHandlerWithParam, bool dispatchAlways )
		{
			this.id = id;
			this.commandHandlerWithParam = commandHandlerWithParam;
			this.dispatchAlways = dispatchAlways;
		}

		/// <summary>
		/// A binding built with a CommandHandlerWithParam returns false here because commandHandler
		/// stays null; the default handler receives a null parameter.
		/// </summary>
		public bool Execute()
		{
			if ( hasDefaultHandler )
				return DefaultCommandHandler.Instance.processCommand( id, null );
			return commandHandler != null ? commandHandler() : false;
		}

		/// <summary>
		/// The reverse also holds: a binding built with a parameterless CommandHandler returns
		/// false from this overload.
		/// </summary>
		public bool Execute( object param )
		{
			if ( hasDefaultHandler )
				return DefaultCommandHandler.Instance.processCommand( id, param );
			return commandHandlerWithParam != null ? commandHandlerWithParam( param ) : false;
		}

		/// <summary>
		/// Returns the state after toggling. For example, a checked command becomes unchecked and
		/// false is returned; a missing command also returns false, so false alone does not show
		/// that a toggle happened.
		/// </summary>
		public bool SwitchChecked()
		{
			Command c = CommandManager.Instance.GetCommand( id );
			if ( c != null )
				c.IsChecked = !c.IsChecked;
			return c != null && c.IsChecked;
		}

		public bool SwitchEnabled()
		{
			Command c = CommandManager.Instance.GetCommand( id );
			if ( c != null )
				c.IsEnabled = !c.IsEnabled;
			return c != null && c.IsEnabled;
		}

		public bool SwitchHidden()
		{
			Command c = CommandManager.Instance.GetCommand( id );
			if ( c != null )
				c.IsHidden = !c.IsHidden;
			return c != null && c.IsHidden;
		}

		public void SetCaption( string caption )
		{
			Command c = CommandManager.Instance.GetCommand( id );
			if ( c != null )
				c.SetCaption( caption );
		}

		public void SetTooltip( string tooltip, string tooltipTitle = "" )
		{
			Command c = CommandManager.Instance.GetCommand( id );
			if ( c != null )
				c.SetTooltip( tooltip, tooltipTitle );
		}

		public void SetIcons( Image large, Image small )
		{
			Command c = CommandManager.Instance.GetCommand( id );
			if ( c != null )
				c.SetIcons( large, small );
		}

		/// <summary>
		/// Prefixes the ID, so "Save" becomes "m_Save".
		/// </summary>
		public static string CreateMenuIDFromCommandID( string commandID )
		{
			return "m_" + commandID;
		}

	}

	/// <summary>
	/// Storage and validation come from DictionaryBase, which calls OnValidate on Add, indexer set
	/// and Remove, in addition to the specific OnInsert, OnSet and OnRemove hooks.
	/// </summary>
	public class CommandBindingTable : DictionaryBase
	{
		/// <summary>
		/// A missing key yields null rather than throwing, because DictionaryBase is backed by a
		/// Hashtable.
		/// </summary>
		public CommandBinding this[ string key ]
		{
			get
			{
				return ( CommandBinding )Dictionary[ key ];
			}
			set
			{
				Dictionary[ key ] = value;
			}
		}

		public ICollection Keys
		{
			get
			{
				return Dictionary.Keys;
			}
		}

		public ICollection Values
		{
			get
			{
				return Dictionary.Values;
			}
		}

		public void Add( string key, CommandBinding value )
		{
			Dictionary.Add( key, value );
		}
		public bool Contains( string key )
		{
			return Dictionary.Contains( key );
		}
		public void Remove( string key )
		{
			Dictionary.Remove( key );
		}

		#region from DictionaryBase
		// You can intercept insertion and removal operations and respond 
		// accordingly.
		protected override void OnInsert( Object key, Object value )
		{
			// A null key fails the type test, so it raises ArgumentException here before the
			// Hashtable would reject it.
			if ( !( key is System.String ) )
				throw new System.ArgumentException( "key must be of type String.", "key" );

			if ( ( ( string )key ).Length <= 0 )
				throw new System.ArgumentException( "key should not be 0 characters in length.", "key" );

			if ( !( value is CommandBinding ) )
				throw new System.ArgumentException( "value must be of type RentaZo.CommandBinding.", "value" );
		}
		protected override void OnRemove( Object key, Object value )
		{
			// Only the key is checked on removal; the value being removed is not inspected.
			if ( !( key is System.String ) )
				throw new System.ArgumentException( "key must be of type String.", "key" );
			if ( ( ( string )key ).Length <= 0 )
				throw new System.ArgumentException( "key should not be 0 characters in length.", "key" );
		}
		protected override void OnSet( Object key, Object oldValue, Object newValue )
		{
			if ( !( key is System.String ) )
				throw new System.ArgumentException( "key must be of type String.", "key" );

			if ( ( ( string )key ).Length <= 0 )
				throw new System.ArgumentException( "key should not be 0 characters in length.", "key" );

			if ( !( newValue is CommandBinding ) )
				throw new System.ArgumentException( "value must be of type RentaZo.CommandBinding.", "newValue" );
		}
		/// <summary>
		/// A null value fails the "is CommandBinding" test, so null bindings can never be stored.
		/// </summary>
		protected override void OnValidate( Object key, Object value )
		{
			if ( !( key is System.String ) )
				throw new System.ArgumentException( "key must be of type String.", "key" );

			if ( ( ( string )key ).Length <= 0 )
				throw new System.ArgumentException( "key should not be 0 characters in length.", "key" );

			if ( !( value is CommandBinding ) )
				throw new System.ArgumentException( "value must be of type RentaZo.CommandBinding.", "value" );
		}
		#endregion

	}
}
