/*
 * Extends Hashtable so that Keys returns keys in the order they were first added. A side list is
 * kept in step with every add, indexer set, remove and clear.
 */
using System.Collections;

namespace Dornelor
{
    /// <summary>
    /// 按插入顺序返回Keys的Hashtable(UPDATE以最后一项为where值,OLEDB参数按位置绑定)
    /// </summary>
    public class NHashtable : Hashtable
    {
        private readonly ArrayList _keys = new ArrayList();

        public override void Add(object key, object value)
        {
            base.Add(key, value);
            _keys.Add(key);
        }

        public override object this[object key]
        {
            get { return base[key]; }
            set
            {
                // Only new keys are appended, so updating an existing key keeps its first
                // position.
                if (!base.ContainsKey(key))
                {
                    _keys.Add(key);
                }
                base[key] = value;
            }
        }

        public override void Remove(object key)
        {
            base.Remove(key);
            // A key not in the table leaves both the table and the list unchanged.
            _keys.Remove(key);
        }

        public override void Clear()
        {
            base.Clear();
            _keys.Clear();
        }

        /// <summary>
        /// 按插入顺序的键集合
        /// </summary>
        public override ICollection Keys
        {
            // Returns a copy, so a caller can go through the keys while the table changes.
            get { return new ArrayList(_keys); }
        }
    }
}
