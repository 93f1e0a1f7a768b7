/*
 * A cursor that walks a list cyclically in both directions, with a subclass for Behaviours that
 * can skip to the next or previous element that is not active and enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListIterator<T>
{
    public List<T> list;

    protected int _iterator;

    public ListIterator(List<T> list)
    {
        this.list = list;
        _iterator = 0;
    }

    public ListIterator()
    {
        list = new List<T>();
        _iterator = 0;
    }

    public T next
    {
        get
        {
            // Advances before reading, so the first next returns index 1; with 3 items a cursor at
            // 2 wraps to 0. An empty list throws DivideByZeroException here.
            _iterator = ++_iterator % list.Count;
            return list[_iterator];
        }
    }
    public T prev
    {
        get
        {
            _iterator--;
            if (_iterator < 0) _iterator = list.Count - 1;
            return list[_iterator];
        }
    }

    public int count
    {
        get
        {
            return list.Count;
        }
    }
}

public class ListIteratorBehaivor<T> : ListIterator<T> where T : Behaviour
{
    public ListIteratorBehaivor(List<T> list) : base(list)
    {

    }

    public ListIteratorBehaivor()
    { }

    public T nextInactive
    {
        get
        {
            // Checks every other element once, starting just past the cursor and never the current
            // one; if all are active it falls back to next, a plain step forward.
            for (int i = 1; i < list.Count; i++)
            {
                int index = (_iterator + i) % list.Count;
                if (!list[index].isActiveAndEnabled)
                {
                    _iterator = index;
                    return list[_iterator];
                }
            }
            return next;
        }
    }

    public T prevInactive
    {
        get
        {
            for (int i = 1; i < list.Count; i++)
            {
                int index = _iterator - i;
                if (index < 0) index += list.Count;
                if (!list[index].isActiveAndEnabled)
                {
                    _iterator = index;
                    return list[_iterator];
                }
            }
            return prev;
        }
    }
}
