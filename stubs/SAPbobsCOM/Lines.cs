// Stand-in for the client's DI API (SAPbobsCOM): the line collections of the metadata and
// business objects. As in the DI API a collection starts with one empty line: the caller fills
// the current line, and Add() appends a new empty line and makes it current.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    internal class Lines<T> where T : new()
    {
        private readonly Func<T, bool> _isEmpty;
        internal readonly List<T> Items = new List<T> { new T() };
        private int _index;

        internal Lines(Func<T, bool> isEmpty)
        {
            _isEmpty = isEmpty;
        }

        internal T Current => Items[_index];
        internal int Count => Items.Count;

        internal void Add()
        {
            Items.Add(new T());
            _index = Items.Count - 1;
        }

        internal void SetCurrentLine(int index)
        {
            if (index < 0 || index >= Items.Count) throw new System.Runtime.InteropServices.COMException("Line index out of range: " + index, -1);
            _index = index;
        }

        internal void Delete()
        {
            Items.RemoveAt(_index);
            if (Items.Count == 0) Items.Add(new T());
            _index = Math.Min(_index, Items.Count - 1);
        }

        /// <summary>The filled lines (empty ones, such as the trailing line after Add, are not saved).</summary>
        internal IEnumerable<T> Filled => Items.Where(x => !_isEmpty(x));

        /// <summary>Replaces the lines by loaded ones (one empty line when there are none).</summary>
        internal void Load(IEnumerable<T> items)
        {
            Items.Clear();
            Items.AddRange(items);
            if (Items.Count == 0) Items.Add(new T());
            _index = 0;
        }
    }
}
