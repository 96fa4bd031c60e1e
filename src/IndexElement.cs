using System.Collections.Generic;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// The base element that supports simple index tables.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public class IndexElement<TKeyElement, TValue> where TValue : class
    {
        /// <summary>
        /// The index is a tree with one level per key element. Each child is keyed by the element
        /// value at the next key position.
        /// </summary>
        private IDictionary<TKeyElement, IndexElement<TKeyElement, TValue>> _childIndexElement = new Dictionary<TKeyElement, IndexElement<TKeyElement, TValue>>();
        private string _indexName;
        private TValue _value;
        private int _keyPosition;
        private TKeyElement _keyElementValue;
        private TKeyElement _wildCardIndicator = default(TKeyElement);

        /// <summary>
        /// The index name in this element corresponds to an element in the key
        /// array at a specified index value.
        /// </summary>
        public string IndexName
        {
            get { return _indexName; }
        }

        /// <summary>
        /// Any children of the current IndexElement.
        /// </summary>
        public IDictionary<TKeyElement, IndexElement<TKeyElement, TValue>> ChildIndexElements
        {
            get { return _childIndexElement; }
        }

        /// <summary>
        /// The value corresponding to the index.
        /// </summary>
        public TValue Value
        {
            get { return _value; }
        }

        /// <summary>
        /// The position of KeyElementValue in the key array.
        /// <remarks>
        /// IndexElement is the root element and may have no specific KeyElementValue.
        /// It may represent simply a name for the index table and have no key element values.
        /// KeyPosition, corresponding to an array index, is -1 in this case.
        /// </remarks>
        /// </summary>
        public int KeyPosition
        {
            get { return _keyPosition; }
        }

        /// <summary>
        /// The element value of this IndexElement, which relates to an array element in the key
        /// at zero-based index position KeyPosition.
        /// </summary>
        public TKeyElement KeyElementValue
        {
            get { return _keyElementValue; }
        }

        /// <summary>
        /// The value to utilize as a "wild card" when searching index keys.
        /// </summary>
        public TKeyElement WildCardIndicator
        {
            get { return _wildCardIndicator; }
        }

        /// <summary>
        /// Create an instance of an IndexElement.
        /// </summary>
        /// <param name="indexName">A hunman readable name for this index element.</param>
        /// <param name="wildCardIndicator">The index key value that indicates a wild card match.</param>
        public IndexElement(string indexName, TKeyElement wildCardIndicator)
            : this(indexName, wildCardIndicator, 0, default(TKeyElement))
        {
            // The root sits before position 0, so its children hold key[0]. An empty key stores or
            // reads the root's own value, which is also the last fallback in Get.
            _keyPosition = -1; // Since this element is the root of the index it can hold no specific value.
        }

        /// <summary>
        /// Create an instance of an IndexElement.
        /// </summary>
        /// <param name="indexName">A human readable name for this index element.</param>
        /// <param name="wildCardIndicator">The index key value that indicates a wild card match.</param>
        /// <param name="keyPosition">The position of keyElementValue in the key.</param>
        /// <param name="keyElementValue">The VarIndexValueAttributes.Override_Value or VarIndexValueAttributes.Default_Value.</param>
        protected IndexElement(string indexName, TKeyElement wildCardIndicator, int keyPosition, TKeyElement keyElementValue)
        {
            _keyPosition = keyPosition;
            _keyElementValue = keyElementValue;
            _wildCardIndicator = wildCardIndicator;
            _indexName = indexName;
        }

        /// <summary>
        /// Add or update an associated value to the index tree for the specified key.
        /// </summary>
        /// <param name="value">The value to put into the correct spot(s) in the index.</param>
        /// <param name="key">The key elements in order of hierarchy.</param>
        public virtual void Add(TValue value, params TKeyElement[] key)
        {
            // It is impossible for an element's KeyPosition to equal key.Length.
            if (KeyPosition == key.Length - 1)
            {
                // Only one value per full key is allowed. Add(v, "A", "B") followed by Add(w, "A",
                // "B") throws, while Add(w, "A") stores w at the "A" node.
                if (this._value == null)
                {
                    this._value = value;
                    return;
                }
                else
                {
                    throw new System.ArgumentException("Can not add to the IndexElement. A value already exists for the specified key.");
                }
            }
            else
            {             
                // calculate the position to get and add spot to get or create for that element using the keys
                int position = KeyPosition + 1;
                // For key ("A", "B") the path is root (-1), then child "A" at position 0, then
                // child "B" at position 1, which stores the value.
                TKeyElement keyElement = key[position];

                IndexElement<TKeyElement, TValue> ie;

                if (ChildIndexElements.ContainsKey(keyElement))
                {
                    ie = ChildIndexElements[keyElement];
                    // The whole key array is passed down, and each level reads only its own
                    // position.
                    ie.Add(value, key); // recursively call add
                }
                else
                {
                    // create a new IndexElement at that position if it does not exist
                    IndexElement<TKeyElement, TValue> newIE = new IndexElement<TKeyElement, TValue>(this._indexName, this._wildCardIndicator, position, keyElement);
                    ChildIndexElements.Add(keyElement, newIE);
                    newIE.Add(value, key); // recursively call add
                }
            }
        }

        /// <summary>
        /// Recursively locate and retrieve an associated value from the index tree for the specifed key.
        /// </summary>
        /// <param name="key">The key elements in order of hierarchy.</param>
        public virtual TValue Get(params TKeyElement[] key)
        {
            TValue value = default(TValue);

            // Searching stops at the node whose position is the last index of the key.
            bool continueSearching = (KeyPosition < key.Length - 1);

            if (continueSearching)
            {               
                // calculate the next index 
                int nextIndex = KeyPosition + 1;
                TKeyElement keyElement = key[nextIndex];

                // An exact child is preferred. A null element skips straight to the wildcard
                // child, because Dictionary.ContainsKey throws on a null key. When an exact child
                // exists but finds nothing, the wildcard branch is not tried.
                if (keyElement != null && ChildIndexElements.ContainsKey(keyElement))
                {
                    IndexElement<TKeyElement, TValue> childIndexElement = ChildIndexElements[keyElement];
                    value = childIndexElement.Get(key);
                }
                else if (ChildIndexElements.ContainsKey(WildCardIndicator))
                {
                    IndexElement<TKeyElement, TValue> childIndexElement = ChildIndexElements[WildCardIndicator];
                    value = childIndexElement.Get(key);
                }
            }

            // Falls back to this node's value, so the nearest valued ancestor wins. With values
            // only at ("A", "*"), Get("A", "B") returns the wildcard value, and Get("A", "B", "C")
            // with nothing deeper returns it as well.
            if (value == null)
            {
                value = Value;
            }

            return value;
        }



    }//end class IndexElement
}
