/*
 * Lets each control base type register an ordered list of alternative implementation types plus a
 * default, then builds an instance of a requested type by asking a policy which alternative fits.
 * Registrations live in a process-wide static dictionary keyed by base type, so each base type can
 * be registered only once and must be registered before Create asks for it. Create returns the
 * first alternative the policy matches, otherwise the default, and instantiates it through a
 * parameterless constructor found by reflection, public or not.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Controls._Client_
{
    public abstract class LayoutFactoryRuleItem
    {
        public LayoutFactoryRuleItem(Type control)
        {
            Control = control;
        }

        public Type Control { get; }
    }

    public class LayoutFactoryRules
    {
        public LayoutFactoryRules(Type type, List<LayoutFactoryRuleItem> controlVersions)
        {
            DefaultControl = type;
            ControlVersions = controlVersions;
        }

        public Type DefaultControl { get; set; }

        public List<LayoutFactoryRuleItem> ControlVersions { get; set; }
    }

    public class LayoutFactory
    {
        private readonly static Dictionary<Type, LayoutFactoryRules> rulesForControls = new Dictionary<Type, LayoutFactoryRules>();

        public static void RegisterControlVersions(Type baseControlType, LayoutFactoryRules controlVersions)
        {
            if (rulesForControls.ContainsKey(baseControlType))
            {
                throw new ArgumentException("Control versions for control (" + baseControlType.Name + ") have been already registered.", "baseControlType");
            }

            if (baseControlType == null)
            {
                throw new ArgumentNullException("baseControlType");
            }

            if (controlVersions == null)
            {
                throw new ArgumentNullException("controlVersions");
            }

            // The cast in Create relies on this check: each alternative must be the base type
            // itself or a subclass of it.
            foreach (var item in controlVersions.ControlVersions)
            {
                if (!isSubClassOrEquals(baseControlType, item.Control))
                {
                    throw new InvalidOperationException(string.Format("Type {0} is not subclass of type {1}.", item.Control.Name, baseControlType));
                }
            }

            rulesForControls[baseControlType] = controlVersions;
        }

        public static T Create<T>(ICompatibleUIPolicy policy) where T : Control
        {
            var type = typeof(T);

            LayoutFactoryRules controlVersions;

            if (!rulesForControls.TryGetValue(type, out controlVersions))
            {
                throw new ArgumentException("No compatible control version has been found for type " + type.Name);
            }

            // Order decides the result: when two items both match the policy, the one earlier in
            // the list is built.
            foreach (var controlBount in controlVersions.ControlVersions)
            {
                if (policy.IsMatch(controlBount))
                {
                    return (T)createControl(controlBount.Control);
                }
            }

            return (T)createControl(controlVersions.DefaultControl);
        }

        /// <summary>
        /// The equality test lets the base type itself be listed as an alternative, because
        /// IsSubclassOf returns false for the same type.
        /// </summary>
        private static bool isSubClassOrEquals(Type baseClass, Type descendant)
        {
            return baseClass == descendant || descendant.IsSubclassOf(baseClass);
        }

        private static Control createControl(Type controlType)
        {
            var ctor = controlType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                null, new Type[] { }, null);
            return (Control)ctor.Invoke(null);
        }
    }
}
