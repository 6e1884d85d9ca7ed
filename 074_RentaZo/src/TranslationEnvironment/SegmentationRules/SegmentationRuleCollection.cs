/*
 * Keeps a list of SegmentationRule objects on top of CollectionBase. The typed members pass
 * through to the inner List, which calls OnValidate and then OnInsert, OnSet or OnRemove before
 * each change. Each of these hooks rejects any item whose runtime type is not exactly
 * SegmentationRule.
 */
using System;
using System.Collections;

namespace RentaZo.TranslationEnvironment.SegmentationRules;

[Serializable]
public class SegmentationRuleCollection : CollectionBase
{
    public SegmentationRule this[int index]
    {
        get { return (SegmentationRule)List[index]; }
        set { List[index] = value; }
    }

    public SegmentationRuleCollection()
    {
    }

    public int Add(SegmentationRule value)
    {
        return List.Add(value);
    }

    public int IndexOf(SegmentationRule value)
    {
        return List.IndexOf(value);
    }

    public void Insert(int index, SegmentationRule value)
    {
        List.Insert(index, value);
    }

    public void Remove(SegmentationRule value)
    {
        List.Remove(value);
    }

    /// <summary>
    /// Matches by reference identity, so an equal but separate rule object is not found, unlike
    /// IndexOf and Remove, which go through Equals.
    /// </summary>
    public bool Contains(SegmentationRule value)
    {
        foreach (SegmentationRule rule in List)
        {
            if (ReferenceEquals(rule, value))
            {
                return true;
            }
        }
        return false;
    }

    protected override void OnInsert(int index, object value)
    {
        EnsureRuleType(value, "value");
    }

    protected override void OnRemove(int index, object value)
    {
        EnsureRuleType(value, "value");
    }

    protected override void OnSet(int index, object oldValue, object newValue)
    {
        EnsureRuleType(newValue, "newValue");
    }

    protected override void OnValidate(object value)
    {
        EnsureRuleType(value, "value");
    }

    private static void EnsureRuleType(object value, string paramName)
    {
        // This compares exact types, so an instance of a class derived from SegmentationRule is
        // rejected as well.
        if (value.GetType() != typeof(SegmentationRule))
        {
            throw new ArgumentException("value must be of type SegmentationRule.", paramName);
        }
    }
}
