/*
 * Describes a searchable property of the query language: its identifier and .NET type, how to
 * reach it (a lambda or a list of member names), its data type and its default filter operator.
 * Instances come only from the CreateProperty factories. SetDataType then links the data type,
 * fills in the default operator when none was given and copies the data type's priority.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
  public class Property : LanguageElement
  {
    public const int DefaultPriority = 50;
    public DataType DataType;
    public FilterOperator DefaultOperator;
    public bool HasQualifiers;
    public readonly Type Type;
    public bool FreeSearchable;
    public System.Linq.Expressions.Expression PropertyLambda;
    public Scope Scope;
    public bool FiniteSet;
    public bool LINQSupport;
    public readonly List<string> PropertyPath;
    public List<LambdaExpression> Filters = new List<LambdaExpression>();
    public ushort EditGridCellType;

    protected Property(
      string id,
      Type propertyType,
      System.Linq.Expressions.Expression propertyLambda,
      bool searchable,
      bool LINQSupport)
      : this(id, propertyType, searchable, LINQSupport)
    {
      this.PropertyLambda = propertyLambda;
    }

    protected Property(string id, Type propertyType, bool searchable, bool LINQSupport)
    {
      this.ID = id;
      this.Type = propertyType;
      this.FreeSearchable = searchable;
      this.Scope = (Scope) null;
      // Only bool and enum properties count as a finite set of values.
      this.FiniteSet = this.Type == typeof (bool) || this.Type.IsEnum;
      this.LINQSupport = LINQSupport;
    }

    private Property(
      string id,
      Type propertyType,
      List<string> propertyPath,
      bool searchable,
      bool LINQSupport)
      : this(id, propertyType, searchable, LINQSupport)
    {
      // Path-based properties leave PropertyLambda null, and lambda-based ones leave PropertyPath
      // null.
      this.PropertyPath = propertyPath;
    }

    public static Property CreateProperty<T, R>(
      string id,
      Expression<Func<T, R>> propertyLambda,
      bool searchable = false,
      bool LINQSupport = true)
    {
      // The property's type is the lambda's return type R, e.g. int for x => x.Count.
      Type type = typeof (R);
      return new Property(id, type, (System.Linq.Expressions.Expression) propertyLambda, searchable, LINQSupport);
    }

    public static Property CreateProperty<T, R>(
      string id,
      Expression<Func<T, R>> propertyLambda,
      FilterOperator filterOperator,
      bool searchable = false,
      bool LINQSupport = true)
    {
      Type type = typeof (R);
      Property property = new Property(id, type, (System.Linq.Expressions.Expression) propertyLambda, searchable, LINQSupport);
      property.DefaultOperator = filterOperator;
      return property;
    }

    public static Property CreateProperty(
      string id,
      Type propertyType,
      List<string> propertyPath,
      bool searchable = false,
      bool LINQSupport = true)
    {
      return new Property(id, propertyType, propertyPath, searchable, LINQSupport);
    }

    public void SetDataType(DataType dataType)
    {
      this.DataType = dataType;
      // An operator already set through the CreateProperty overload is kept, but Priority is
      // always replaced by the data type's.
      if (this.DefaultOperator == null)
        this.DefaultOperator = this.DataType.DefaultOperator;
      this.Priority = this.DataType.Priority;
    }
  }
}
