/*
 * A static registry maps a source object's runtime type to an IGuiFactory and uses that factory to
 * turn single objects or whole sequences into GUI objects of the requested type. The static
 * constructor creates the dictionary and registers three built-in factories before any member is
 * used, and RegisterGuiFactory adds more. The list conversions look up one factory from the first
 * element and reuse it for every later element.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace RentaZo.Controls
{
    /// <summary>
    /// This class is a factory. Creates the tree from the Source to the GUI format.
    /// </summary>
    public static class GuiFactory
    {
        #region data

        /// <summary>
        /// Keys are exact runtime types, so a derived or interface type does not match a base
        /// type's entry.
        /// </summary>
        private static Dictionary<Type, IGuiFactory> factories;

        #endregion data


        #region ctors

        static GuiFactory()
        {
            factories = new Dictionary<Type, IGuiFactory>();
            registerBasicFactories();
        }

        #endregion ctors


        #region public methods

        public static IGuiFactory GetFactory(Type sourceType) {
            // The Dictionary indexer throws KeyNotFoundException for a type that was never
            // registered.
            return factories[sourceType];
        }

        public static void RegisterGuiFactory(Type sourceType, IGuiFactory guiFactory) {
            // Add throws ArgumentException if the type is already registered, including the three
            // basic types.
            factories.Add(sourceType, guiFactory);
        }

        /// <summary>
        /// This method creates the gui items from the model items
        /// </summary>
        public static List<TTargetGui> ConvertListToGui<TTargetGui>( IEnumerable sourceList ) {
           // The cast selects the Action overload; a bare null would be ambiguous with the IList
           // overload.
           return ConvertListToGui<TTargetGui>(sourceList, (Action<TTargetGui>)null);
        }

        public static List<TTargetGui> ConvertListToGui<TTargetGui>(IEnumerable sourceList, Action<TTargetGui> action) {
            List<TTargetGui> targetList = new List<TTargetGui>();
            IGuiFactory guiFactory = null;
            foreach( object sourceObject in sourceList ) {
                // An empty source returns an empty list without a lookup, and a null element
                // throws at GetType.
                if(guiFactory == null) {
                    guiFactory = GetFactory(sourceObject.GetType());
						}
                TTargetGui tTarget = guiFactory.CreateGuiObject<TTargetGui>( sourceObject );
							// The callback sees each item before it is added to the list.
							if (action != null)
							{
								action(tTarget);
							}
                targetList.Add( tTarget );
            }

            return targetList;
        }

        public static TTargetGui ConvertToGui<TTargetGui>(object o)
        {
            var factory = GetFactory(o.GetType());
            return factory.CreateGuiObject<TTargetGui>(o);
        }

        /// <summary>
        /// This method creates the gui items from the model items
        /// </summary>
        public static void ConvertListToGui<TTargetGui>(IEnumerable sourceList, IList<TTargetGui> targetList) {
            // Results are appended, so existing items in targetList are kept.
            ConvertListToGui(sourceList, targetList, null);
        }

        /// <summary>
        /// This method creates the gui items from the model items
        /// </summary>
        public static void ConvertListToGui<TTargetGui>(IEnumerable sourceList, IList<TTargetGui> targetList, Action<TTargetGui> action) 
        {
            IGuiFactory guiFactory = null;
            foreach (object sourceObject in sourceList) {
                if (guiFactory == null) {
                    guiFactory = GetFactory(sourceObject.GetType());
				}
                TTargetGui tTarget = guiFactory.CreateGuiObject<TTargetGui>(sourceObject);
			    if (action != null)
				{
					action(tTarget);
				}
                targetList.Add(tTarget);
            }
        }

#endregion public methods

        #region private methods

        private static void registerBasicFactories()
        {
            factories.Add(typeof( RentaZo.Common.ResFx.ResourceInfo), new RentaZo.Controls.ResFx.ResourceInfoGuiFactory());
            factories.Add(typeof(RentaZo.Common.ResFx.ResourceInfoWithLang), new RentaZo.Controls.ResFx.ResourceInfoWithLangGuiFactory());
            factories.Add(typeof(RentaZo.Common.ResFx.ResourceInfoWithLangPair), new RentaZo.Controls.ResFx.ResourceInfoWithLangPairGuiFactory());
        }
        #endregion private methods
    }
}
