/*
 * Defines the concrete kinds of meta field definition: value set, integer, floating point,
 * boolean, date-time, image, case-sense, partial-match and integer-vector. Each is a serializable
 * subclass that adds type-specific behaviour on top of state kept in inherited fields (id, name,
 * scope, the flags, description, default value and deleted). Every kind except the value set
 * overrides ValueTemplate to return an empty value object of its own value type. The value set
 * inherits its template from TBStringMetaDefinition and adds a list of allowed strings. Accept
 * hands the definition to an ITBMetaDefinitionVisitor, so callers can branch on the concrete kind
 * without type tests. Clone rebuilds a definition through its full constructor with the same id
 * and a cloned default value, so the copy can be changed on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Definition whose values are restricted to a list of strings. It derives from
    /// TBStringMetaDefinition rather than directly from TBMetaDefinition, and it is the only kind
    /// in this file whose PreferMultiEditor answers true. The DebuggerDisplay text names the
    /// inherited fields only inside a string, so renaming those fields breaks only the debugger
    /// view, not the build.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBValueSetMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBValueSetMetaDefinition : TBStringMetaDefinition
    {
        /// <summary>
        /// Starts as an empty list, so a definition made by the parameterless or id-only
        /// constructor has a usable list. The other constructors and the setter replace it with the
        /// caller's list, which may be null.
        /// </summary>
        private List<string> allowedValues = new List<string>();

        public List<string> AllowedValues
        {
            get { return allowedValues; }
            // Stores the given list itself, not a copy, so later changes the caller makes to that
            // list show up in this definition.
            set { allowedValues = value; }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the object before
        /// filling in its members. Here allowedValues stays empty and the inherited settings keep
        /// whatever the base parameterless constructor gives them.
        /// </summary>
        public TBValueSetMetaDefinition()
            : base()
        {
            
        }

        /// <summary>
        /// Only the id is passed on; every other setting comes from the base id-only constructor,
        /// and the allowed-values list stays empty.
        /// </summary>
        public TBValueSetMetaDefinition(int id)
            : base(id)
        {
            
        }

        /// <summary>
        /// Chains implicitly to the base parameterless constructor, so only the allowed values are
        /// set. Name, scope and the flags keep their defaults, and the list is held by reference.
        /// </summary>
        public TBValueSetMetaDefinition(List<string> allowedValues)
        {
            this.allowedValues = allowedValues;
        }

        /// <summary>
        /// Form without an id, for a definition that has none yet; everything else goes to the base
        /// constructor. The list is kept by reference, as in the setter.
        /// </summary>
        public TBValueSetMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, List<string> allowedValues, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
            this.allowedValues = allowedValues;
        }

        /// <summary>
        /// Full form that also fixes the id. Clone uses it, which is how a copy keeps the same id
        /// as its source.
        /// </summary>
        public TBValueSetMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, List<string> allowedValues, bool deleted = false) : base(id, name, scope, builtIn, readOnly, description, unique,
            required, defaultValue, deleted)
        {
            this.allowedValues = allowedValues;
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// True here and false in every other kind in this file.
        /// </summary>
        public override bool PreferMultiEditor
        {
            get { return true; }
        }

        /// <summary>
        /// The Visit overload is chosen at compile time from the static type of this, which is
        /// TBValueSetMetaDefinition here. That is why each subclass repeats this one-line override:
        /// an inherited copy would reach the overload for the base type instead.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// XmlSerializer writes get-only properties when they are collections, and List is one.
        /// XmlIgnore keeps this property out of the XML in both directions.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// The default value is cloned when present, and the allowed-values list is copied, so the
        /// clone and the original each have their own list.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBValueSetMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, allowedValues != null ? new List<string>(allowedValues) : null, deleted);
        }
    }

    /// <summary>
    /// Definition for whole-number values. It derives directly from TBMetaDefinition and declares
    /// no fields, so all of its state lives in the base class; the other scalar kinds below follow
    /// the same pattern.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBIntegerMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBIntegerMetaDefinition : TBMetaDefinition
    {
        /// <summary>
        /// Public parameterless constructor, as XmlSerializer requires when it reads a definition
        /// back from XML.
        /// </summary>
        public TBIntegerMetaDefinition()
            : base()
        {
            
        }

        public TBIntegerMetaDefinition(int id)
            : base(id)
        {
            
        }

        /// <summary>
        /// For a definition that has no id yet; the id is left to the base id-less constructor.
        /// </summary>
        public TBIntegerMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// Sets the id as well; Clone calls this form so the copy's id matches the source's.
        /// </summary>
        public TBIntegerMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// Creates a new TBIntegerValue holding no number on every call, so callers can fill in a
        /// template without changing one shared instance. The (int?) cast decides which constructor
        /// overload receives the null.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBIntegerValue((int?)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Calls the visitor's overload for TBIntegerMetaDefinition; see the value set's Accept for
        /// why the override is repeated.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Only the default value needs cloning: id, name, scope, flags and description are copied
        /// as they are, and a null default stays null. The clone therefore has the same id, and
        /// LookupDefinition by id in TBMetaDefinitionData would treat the two alike.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBIntegerMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition for floating-point values, whose template holds a double. It has the same shape
    /// as the integer definition except for the value type.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBFloatingPointMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBFloatingPointMetaDefinition : TBMetaDefinition
    {
        public TBFloatingPointMetaDefinition()
            : base()
        {
            
        }

        public TBFloatingPointMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBFloatingPointMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBFloatingPointMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// Returns an empty TBFloatingPointValue; the (double?) cast fixes which constructor
        /// overload gets the null.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBFloatingPointValue((double?)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBFloatingPointMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Same copy rule as the integer kind: settings and id are carried over, and the default
        /// value is cloned or left null.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBFloatingPointMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition for true/false values; it adds no state to the base.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBBooleanMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBBooleanMetaDefinition : TBMetaDefinition
    {
        public TBBooleanMetaDefinition()
            : base()
        {
            
        }

        public TBBooleanMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBBooleanMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBBooleanMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// Fresh TBBooleanValue with no value set, created anew on each call.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBBooleanValue((bool?)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBBooleanMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Clones the default value when there is one, so editing the copy's default leaves the
        /// original untouched.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBBooleanMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition for date-and-time values.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBDateTimeMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBDateTimeMetaDefinition : TBMetaDefinition
    {
        public TBDateTimeMetaDefinition()
            : base()
        {
            
        }

        public TBDateTimeMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBDateTimeMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBDateTimeMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// (DateTime?)null picks the nullable DateTime overload, giving a value that holds no date.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBDateTimeValue((DateTime?)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBDateTimeMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Copies the id and settings and clones the default value when present.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBDateTimeMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition for image values; the value type wraps a TBSatelliteProxy&lt;TBImage&gt;.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBImageMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBImageMetaDefinition : TBMetaDefinition
    {
        public TBImageMetaDefinition()
            : base()
        {
            
        }

        public TBImageMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBImageMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBImageMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// Empty TBImageValue. Unlike the other templates, the null is cast to a reference type,
        /// the proxy, rather than to a nullable struct.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBImageValue((TBSatelliteProxy<TBImage>)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBImageMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// This method only calls the default value's Clone. Whether the proxy inside it is
        /// duplicated or shared is decided by TBImageValue.Clone.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBImageMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition whose values are TBCaseSense settings. TBCaseSense is a value type, since
    /// ValueTemplate wraps it in a nullable.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBCaseSenseMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBCaseSenseMetaDefinition : TBMetaDefinition
    {
        public TBCaseSenseMetaDefinition()
            : base()
        {
            
        }

        public TBCaseSenseMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBCaseSenseMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
        bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBCaseSenseMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// New TBCaseSenseValue with no setting chosen; the nullable cast selects the matching
        /// constructor overload.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBCaseSenseValue((TBCaseSense?)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBCaseSenseMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Copies the id and settings and clones the default value, or keeps it null.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBCaseSenseMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition whose values are TBPartialMatch settings, another value type wrapped in a
    /// nullable by ValueTemplate.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBPartialMatchMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBPartialMatchMetaDefinition : TBMetaDefinition
    {
        public TBPartialMatchMetaDefinition()
            : base()
        {
            
        }

        public TBPartialMatchMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBPartialMatchMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique, bool required,
            TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBPartialMatchMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique, 
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// New TBPartialMatchValue with no setting chosen, built per call.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBPartialMatchValue((TBPartialMatch?)null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor 
        { 
            get { throw new NotImplementedException(); } 
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBPartialMatchMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }
        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Copies the id and settings and clones the default value when one is set.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBPartialMatchMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }

    /// <summary>
    /// Definition whose values are arrays of integers.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("TBIntegerVectorMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})")]
    public class TBIntegerVectorMetaDefinition : TBMetaDefinition
    {
        public TBIntegerVectorMetaDefinition() : base()
        {
            
        }

        public TBIntegerVectorMetaDefinition(int id)
            : base(id)
        {
            
        }

        public TBIntegerVectorMetaDefinition(string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique,
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        public TBIntegerVectorMetaDefinition(int id, string name, TBMetaScope scope, bool builtIn, bool readOnly, string description, bool unique, 
            bool required, TBPolymorphicValue defaultValue, bool deleted = false)
            : base(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted)
        {
        }

        /// <summary>
        /// The null is passed as int[] so the array overload of the TBIntegerVectorValue
        /// constructor is chosen.
        /// </summary>
        public override TBPolymorphicValue ValueTemplate
        {
            get { return new TBIntegerVectorValue((int[])null); }
        }

        public override ITBMetaDefinitionEditor DefinitionEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicEditor SingleValueEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override ITBPolymorphicMultiEditor MultipleValuesEditor
        {
            get { throw new NotImplementedException(); }
        }

        public override bool PreferMultiEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Resolves to the Visit overload for TBIntegerVectorMetaDefinition.
        /// </summary>
        public override void Accept(ITBMetaDefinitionVisitor visitor)
        {
            visitor.Visit(this);
        }
        [System.Xml.Serialization.XmlIgnore]
        public override List<TBFilterCondition> PossibleConditions 
        { 
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Whether the default value's array is duplicated depends on TBIntegerVectorValue.Clone;
        /// this method only calls it.
        /// </summary>
        public override TBMetaDefinition Clone()
        {
            return new TBIntegerVectorMetaDefinition(id, name, scope, builtIn, readOnly, description, unique, required, defaultValue != null ? defaultValue.Clone() : null, deleted);
        }
    }
}
