/*
 * Items carry a Guid id, and selections expose all memorizable items and a settable collection of
 * selected items.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.Common
{
    public interface IMemorizableItem
    {
        Guid Id { get; }
    }

    public interface IMemorizableSelection<T>
    {
        IEnumerable<T> MemorizableItems { get; }

        IEnumerable<T> SelectedItems { get; set; }
    }
}
