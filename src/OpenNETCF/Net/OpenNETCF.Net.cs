namespace OpenNETCF.Net
{
	using System;
	using System.Collections;
    using CollectionBase = System.Collections.CollectionBase;
    using IEnumerator = System.Collections.IEnumerator;

    /// <summary>
    /// items for a strongly typed collection
    /// </summary>
    public class DestinationInfoCollection : CollectionBase
    {
        /// <summary>
        /// initializes a new instance of DestinationInfoCollection
        /// </summary>
        public DestinationInfoCollection() : base() { }

        /// <summary>
        /// initializes a new instance of DestinationInfoCollection based on an array of DestinationInfo
        /// </summary>
        /// <param name="items">An array of DestinationInfo from which the contents are copied</param>
        public DestinationInfoCollection ( DestinationInfo[] items )
        {
            // Each element is added in array order, one by one. A null array throws.
            this.AddRange ( items );
        }

        /// <summary>
        /// initializes a new instance of DestinationInfoCollection based on another DestinationInfoCollection
        /// </summary>
        /// <param name="items">A DestinationInfoCollection from which the contents are copied</param>
        public DestinationInfoCollection(DestinationInfoCollection items)
		{
            this.AddRange ( items );
		}

		/// <summary>
		/// A typed enumerator over the base list. Current casts each element to DestinationInfo.
		/// </summary>
		public class Enumerator : IEnumerator
		{
            private IEnumerator wrapped;

            public Enumerator ( DestinationInfoCollection collection )
            {
                // The cast selects CollectionBase's own enumerator; calling this class's
                // GetEnumerator instead would recurse.
                this.wrapped = ((CollectionBase)collection).GetEnumerator ();
            }

            public DestinationInfo Current
            {
                get { return (DestinationInfo)(this.wrapped.Current); }
            }

            object IEnumerator.Current
            {
                get { return (this.wrapped.Current); }
            }
        
            public bool MoveNext()
            {
                return this.wrapped.MoveNext ();
            }

            public void Reset()
            {
                this.wrapped.Reset ();
            }
        }

        public virtual void AddRange(DestinationInfo[] items)
        {
            foreach(DestinationInfo item in items)
                this.List.Add(item);
        }

        public virtual void AddRange(DestinationInfoCollection items)
        {
            // Passing the same collection as items changes the list while it is being enumerated,
            // which throws.
            foreach(DestinationInfo item in items)
                this.List.Add(item);           
        }

        public virtual void Add(DestinationInfo value)
        {
            this.List.Add(value);
        }

        public virtual bool Contains(DestinationInfo value)
        {
            return this.List.Contains(value);
        }

        public virtual int IndexOf(DestinationInfo value)
        {
            return this.List.IndexOf(value);
        }

        public virtual void Insert(int index, DestinationInfo value)
        {
            this.List.Insert(index, value);
        }

        public virtual DestinationInfo this[int index]
        {
            get
            {
                return (DestinationInfo)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }

        public virtual void Remove(DestinationInfo value)
        {
            this.List.Remove(value);
        }

        /// <summary>
        /// Hides the base GetEnumerator, so foreach gets the typed enumerator.
        /// </summary>
        new public virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
    }
}
