namespace RentaZo.Termbase
{
  using System;
  using System.Collections.Generic;

  using RentaZo.Termbase.Common;

  /// <summary>
  /// Represents the name and type (and, optional, level in entry hierarchy) of a
  /// new meta field to be created.
  /// 
  /// Such meta fields are defined by TermEntry and TermLanguage meta fields.
  /// </summary>
  public class MetaDefinition
  {
    /// <summary>
    /// Constructor for cases when valueType is SinglePicklist or MultiplePicklist.
    /// </summary>
    /// <param name="name">The name of the meta field.</param><param name="valueType">What type of the values will it hold?</param>
    /// <param name="metaLevel">TermEntry level where the meta field should be shown and defined.</param>
    /// <param name="values">If valueType is SinglePicklist or MultiplePicklist, this will hold
    /// the possible values the picklist value can have.</param>
    /// <param name="indexInXCS">The preferred index in the XCS file.</param>
    /// <param name="isRequired">True if this meta field is a required.</param>
    /// <param name="description">Description, may be null.</param>
    /// <param name="defaultValue">Default value, may be null.</param>
    public MetaDefinition(
      string name,
      MetaValueType valueType,
      MetaValueLevel metaLevel,
      List<string> values,
      int indexInXCS,
      bool isRequired = false,
      string description = null,
      TBPolymorphicValue defaultValue = null
    )
    {
      // First half of the rule that choices are given exactly when the type is a pick list: for
      // any other type, a non-null list is rejected, even an empty one.
      if ((valueType != MetaValueType.SinglePicklist) && (valueType != MetaValueType.MultiplePicklist) && (values != null)) {
        throw new ApplicationException("The value of valueType is not MetaValueType.SinglePicklist and not MetaValueType.MultiplePicklist, but values is not null.");
      }

      // Second half: a pick list must come with a list. Only null is rejected; an empty list
      // passes, giving a pick list with no choices.
      if ((valueType == MetaValueType.SinglePicklist) || (valueType == MetaValueType.MultiplePicklist)) {
        if (values == null) {
          throw new ApplicationException("The value of valueType is MetaValueType.SinglePicklist or MetaValueType.MultiplePicklist, but values is null.");
        }
      }

      this.name = name;
      this.valueType = valueType;
      this.metaLevel = metaLevel;
      // The caller's list is stored as given, so later changes made through the caller's reference
      // or through Values also change this definition.
      this.values = values;
      this.indexInXCS = indexInXCS;
      this.IsRequired = isRequired;
      this.Description = description;
      this.DefaultValue = defaultValue;
    }

    /// <summary>
    /// Constructor for cases when valueType is neither SinglePicklist nor MultiplePicklist.
    /// </summary>
    /// <param name="name">The name of the meta field.</param><param name="valueType">What type of the values will it hold?</param>
    /// <param name="metaLevel">TermEntry level where the meta field should be shown and defined.</param>
    /// <param name="indexInXCS">The preferred index in the XCS file.</param>
    /// <param name="isRequired">True if this meta field is a required.</param>
    /// <param name="description">Description, may be null.</param>
    /// <param name="defaultValue">Default value, may be null.</param>
    public MetaDefinition(
      string name,
      MetaValueType valueType,
      MetaValueLevel metaLevel,
      int indexInXCS,
      bool isRequired = false,
      string description = null,
      TBPolymorphicValue defaultValue = null
    )
    {
      // Non-picklist constructor: picklist types are rejected here because this overload has no
      // choices argument, so Values would always stay null for them.
      if ((valueType == MetaValueType.SinglePicklist) || (valueType == MetaValueType.MultiplePicklist)) {
        throw new ApplicationException("The value of valueType is MetaValueType.SinglePicklist or MetaValueType.MultiplePicklist, use the other constructor.");
      }

      this.name = name;
      this.valueType = valueType;
      this.metaLevel = metaLevel;
      this.indexInXCS = indexInXCS;
      this.IsRequired = isRequired;
      this.Description = description;
      this.DefaultValue = defaultValue;
    }

    public string Name { get { return this.name; } }

    public MetaValueType ValueType { get { return this.valueType; } }

    public MetaValueLevel MetaLevel { get { return this.metaLevel; } }
    /// <summary>
    /// Null for every non-picklist definition; non-null for every picklist one, as both
    /// constructors enforce.
    /// </summary>
    public List<string> Values { get { return this.values; } }
    /// <summary>
    /// Not checked against any range or against other definitions, so duplicates and negative
    /// values are accepted.
    /// </summary>
    public int IndexInXCS { get { return this.indexInXCS; } }
    /// <summary>
    /// Only the constructors set these, so a definition keeps the same IsRequired, Description and
    /// DefaultValue once built.
    /// </summary>
    public bool IsRequired { get; private set; }
    public string Description { get; private set; }
    public TBPolymorphicValue DefaultValue { get; private set; }

    private string name;
    private MetaValueType valueType;
    private MetaValueLevel metaLevel;
    private List<string> values;
    private int indexInXCS;
  }
}
