// Stand-in for the NCMB (NIFCLOUD mobile backend) SDK: a small working in-memory backend shared
// by the process, with the members the game calls. Saved objects keep their fields per class;
// queries filter, order and limit them for real. Callbacks run at once. Without a network (the
// host's UnityHost.Online) a save fails with an NCMBException.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
    public delegate void NCMBCallback(NCMBException e);
    public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException e);

    public class NCMBException : Exception { }

    public class NCMBObject
    {
        private static readonly List<NCMBObject> _Saved = new List<NCMBObject>();
        private static int _LastId;

        private readonly Dictionary<string, object> _Fields = new Dictionary<string, object>();
        private readonly Dictionary<string, int> _Increments = new Dictionary<string, int>();

        internal string ClassName { get; private set; }
        public string ObjectId { get; private set; }

        public NCMBObject(string className) { ClassName = className; }

        public object this[string key]
        {
            get { return _Fields.TryGetValue(key, out var value) ? value : null; }
            set { _Fields[key] = value; }
        }

        /// <summary>Adds to a number on the server when the object is next saved.</summary>
        public void Increment(string key, int amount)
        {
            _Increments[key] = (_Increments.TryGetValue(key, out var n) ? n : 0) + amount;
        }

        public void SaveAsync() { SaveAsync(null); }

        public void SaveAsync(NCMBCallback callback)
        {
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) { callback?.Invoke(new NCMBException()); return; }
            var saved = _Saved.FirstOrDefault(o => o.ObjectId != null && o.ObjectId == ObjectId);
            if (saved == null)
            {
                ObjectId = string.Format("{0:D10}", ++_LastId);
                saved = new NCMBObject(ClassName) { ObjectId = ObjectId };
                _Saved.Add(saved);
            }
            foreach (var field in _Fields.Where(f => !_Increments.ContainsKey(f.Key))) saved._Fields[field.Key] = field.Value;
            foreach (var increment in _Increments)
                _Fields[increment.Key] = saved._Fields[increment.Key] = Convert.ToInt32(saved[increment.Key]) + increment.Value;
            _Increments.Clear();
            callback?.Invoke(null);
        }

        internal static IEnumerable<NCMBObject> Find(string className)
        {
            return _Saved.Where(o => o.ClassName == className).Select(o =>
            {
                var copy = new NCMBObject(className) { ObjectId = o.ObjectId };
                foreach (var field in o._Fields) copy._Fields[field.Key] = field.Value;
                return copy;
            });
        }
    }

    public class NCMBQuery<T> where T : NCMBObject
    {
        private readonly string _ClassName;
        private readonly List<KeyValuePair<string, object>> _Equal = new List<KeyValuePair<string, object>>();
        private string _OrderDescending;

        public int Limit { get; set; } = 100;

        public NCMBQuery(string className) { _ClassName = className; }

        public void WhereEqualTo(string key, object value) { _Equal.Add(new KeyValuePair<string, object>(key, value)); }
        public void OrderByDescending(string key) { _OrderDescending = key; }

        public void FindAsync(NCMBQueryCallback<T> callback)
        {
            var found = NCMBObject.Find(_ClassName).Where(o => _Equal.All(e => Equals(o[e.Key], e.Value)));
            if (_OrderDescending != null) found = found.OrderByDescending(o => o[_OrderDescending], Comparer<object>.Default);
            // A query here ignores the network state and always passes a null exception, unlike
            // the SDK, whose queries can fail offline.
            callback(found.Take(Limit).Cast<T>().ToList(), null);
        }
    }
}
