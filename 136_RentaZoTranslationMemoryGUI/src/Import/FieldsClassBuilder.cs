using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
/// (In no part; written from its caller, TMCSVImportSettingsForm, which reads a preview row through reflection.)
/// Builds the row class of the CSV import preview for a number of fields: a string property AttributeValue + i for each
/// field (the grid's columns, in order), and the field count (CountAttributeValue) and all values (ValueArrayAttributeValue),
/// which the grid does not show. One class is built per field count and kept.
/// </summary>
public static class FieldsClassBuilder
{
    public const string AttributeValue = "Field";
    public const string CountAttributeValue = "FieldCount";
    public const string ValueArrayAttributeValue = "FieldValues";

    private static readonly object lockObject = new object();
    private static readonly Dictionary<int, Type> types = new Dictionary<int, Type>();
    private static ModuleBuilder module;

    public static Type GetFieldsType(int fieldCount)
    {
        lock (lockObject)
        {
            if (types.TryGetValue(fieldCount, out Type type))
            {
                return type;
            }
            if (module == null)
            {
                AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("RentaZo.CsvPreviewFields"), AssemblyBuilderAccess.Run);
                module = assembly.DefineDynamicModule("RentaZo.CsvPreviewFields");
            }
            TypeBuilder typeBuilder = module.DefineType("CsvPreviewFields" + fieldCount, TypeAttributes.Public | TypeAttributes.Class);
            typeBuilder.DefineDefaultConstructor(MethodAttributes.Public);
            for (int i = 0; i < fieldCount; i++)
            {
                defineProperty(typeBuilder, AttributeValue + i, typeof(string), true);
            }
            defineProperty(typeBuilder, CountAttributeValue, typeof(int), false);
            defineProperty(typeBuilder, ValueArrayAttributeValue, typeof(string[]), false);
            type = typeBuilder.CreateType();
            types[fieldCount] = type;
            return type;
        }
    }

    /// <summary>A row of the given row class holding values (missing fields are empty).</summary>
    public static object CreateRow(Type fieldsType, int fieldCount, IList<string> values)
    {
        object row = System.Activator.CreateInstance(fieldsType);
        string[] all = new string[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            all[i] = i < values.Count ? values[i] : string.Empty;
            fieldsType.GetProperty(AttributeValue + i).SetValue(row, all[i]);
        }
        fieldsType.GetProperty(CountAttributeValue).SetValue(row, fieldCount);
        fieldsType.GetProperty(ValueArrayAttributeValue).SetValue(row, all);
        return row;
    }

    private static void defineProperty(TypeBuilder typeBuilder, string name, Type type, bool browsable)
    {
        FieldBuilder field = typeBuilder.DefineField("_" + name, type, FieldAttributes.Private);
        PropertyBuilder property = typeBuilder.DefineProperty(name, PropertyAttributes.None, type, null);
        MethodAttributes attributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

        MethodBuilder getter = typeBuilder.DefineMethod("get_" + name, attributes, type, Type.EmptyTypes);
        ILGenerator il = getter.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldfld, field);
        il.Emit(OpCodes.Ret);

        MethodBuilder setter = typeBuilder.DefineMethod("set_" + name, attributes, null, new[] { type });
        il = setter.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldarg_1);
        il.Emit(OpCodes.Stfld, field);
        il.Emit(OpCodes.Ret);

        property.SetGetMethod(getter);
        property.SetSetMethod(setter);
        if (!browsable)
        {
            // The grid makes no column for it.
            property.SetCustomAttribute(new CustomAttributeBuilder(typeof(BrowsableAttribute).GetConstructor(new[] { typeof(bool) }), new object[] { false }));
        }
    }
}
