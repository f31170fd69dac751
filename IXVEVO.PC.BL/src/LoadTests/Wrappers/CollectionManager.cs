/*
 * Abstract base that exposes a LoadTest-backed collection of T through ICollection<T>, taking the
 * LoadTest through BaseWrapper's constructor. Most members are virtual so that a subclass supplies
 * the behaviour. Beyond ICollection<T>, it adds Get() for the whole collection, Get(int id) for
 * one item and a parameterless Remove().
 */
using System;
using System.Collections;
using System.Collections.Generic;

using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.LoadTests.Wrappers
{
    public abstract class CollectionManager<T> : BaseWrapper<T>, ICollection<T> where T : IBasicProperties
    {
        public CollectionManager(LoadTest lt) : base(lt)
        {
        }

        /// <summary>
        /// Count, IsReadOnly and both GetEnumerator methods are not virtual, so a subclass cannot
        /// override them and can only hide them with new.
        /// </summary>
        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public virtual void Add(T item)
        {
            throw new NotImplementedException();
        }

        public virtual void Clear()
        {
            throw new NotImplementedException();
        }

        public virtual bool Contains(T item)
        {
            throw new NotImplementedException();
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public virtual ICollection<T> Get()
        {
            throw new NotImplementedException();
        }

        public virtual T Get(int id)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<T> GetEnumerator()
        {
            throw new NotImplementedException();
        }

        public virtual bool Remove()
        {
            throw new NotImplementedException();
        }

        public virtual bool Remove(T item)
        {
            throw new NotImplementedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }
}
