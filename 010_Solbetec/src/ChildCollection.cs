/*
 * Exposes a native record's child list as an IList of RecordBase and walks it for a
 * GeometryVisitor. The list storage sits at byte offset 88 of the native record. Count reads two
 * 32-bit fields there, and Add and Clear hand that same storage to Module1 routines. Contains
 * passes the whole record and the value's native pointer. Enumeration goes through
 * ChildEnumerator, which Accept uses to visit each child between EnterGroup and LeaveGroup.
 */
using System.Collections;
using System.Collections.Generic;

public partial class ChildCollection : RecordBase, IList<RecordBase>, ICollection<RecordBase>, IEnumerable<RecordBase>, IEnumerable
{
    public unsafe ChildCollection(DataSlice* data, RecordBase dependency)
        : base((BindingSet*)data, dependency)
    {
    }

    public unsafe ChildCollection(DataSlice* data)
        : base((BindingSet*)data)
    {
    }

    public new unsafe DataSlice* native
    {
        get
        {
            return (DataSlice*)nativeHandle;
        }
    }

    public override void Accept(GeometryVisitor visitor)
    {
        // Returning false from EnterGroup skips both the children and the LeaveGroup call.
        if (visitor.EnterGroup(this))
        {
            foreach (RecordBase child in this)
            {
                child.Accept(visitor);
            }
            visitor.LeaveGroup(this);
        }
    }

    public virtual unsafe int Count
    {
        get
        {
            ChildListStorage* children = (ChildListStorage*)((byte*)nativeHandle + 88);
            // Subtraction binds before the shift, so this is (end - begin) / 4 with 4-byte
            // entries: begin 1000 and end 1012 give 3 children.
            return *(int*)((byte*)children + 4) - *(int*)children >> 2;
        }
    }

    public virtual object SyncRoot => this;

    public virtual bool IsSynchronized
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsFixedSize
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public virtual unsafe void Add(RecordBase value)
    {
        Module1.a((ChildListAppender*)((byte*)nativeHandle + 88), value.a(this));
    }

    public virtual unsafe void Clear()
    {
        ChildListStorage* children = (ChildListStorage*)((byte*)nativeHandle + 88);
        Module1.a(children);
        Module1.ResetPointerVector((ChildListRef*)children);
    }

    public virtual unsafe bool Contains(RecordBase value)
    {
        BindingSet* data = value.native;
        return Module1.a((DataSlice*)nativeHandle, data);
    }

    public virtual IEnumerator<RecordBase> GetEnumerator()
    {
        return new ChildEnumerator(this);
    }

    public virtual IEnumerator GetNonGenericEnumerator()
    {
        return new ChildEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetNonGenericEnumerator();
    }
}
