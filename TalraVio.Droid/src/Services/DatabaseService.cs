/*
 * Reads and writes Firebase Realtime Database nodes by path. It converts between Firebase's Java
 * values (maps, lists, boxed numbers and strings) and Json.NET tokens, and between those tokens
 * and models through a snake_case serializer. Query resolves the path, asks Firebase for one
 * value, turns the snapshot into a JToken with ToJson, deserializes it and reports on the
 * callback. Update goes the other way through ToJava and SetValue. Both rely on GetReference, so
 * before sign-in a $uid path makes Query report an error and Update write nothing.
 */
using System;
using System.Linq;
using Firebase.Auth;
using Firebase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using TalraVio.core.services;

[assembly: Xamarin.Forms.Dependency(typeof(TalraVio.Droid.Services.DatabaseService))]

namespace TalraVio.Droid.Services
{
    /// <summary>
    /// The Firebase Realtime Database: a node is turned into JSON and then into the model, with
    /// snake_case names for the models' PascalCase members and dictionary keys as they are.
    /// </summary>
    public class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// Query and Update share this serializer, so names written are the names read back:
        /// CurrentCityId is stored as current_city_id. Dictionary keys are left unchanged, because
        /// the naming strategy does not process them by default.
        /// </summary>
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() }
        });

        /// <summary>
        /// The class constraint lets null stand for a missing node or a failed read.
        /// </summary>
        public void Query<T>(string path, DatabaseQueryResult<T> callback) where T : class
        {
            var reference = GetReference(path);
            if (reference == null)
            {
                callback(null, true);
                return;
            }

            // A single-value listener fires once with the node's current value and then detaches,
            // so each Query answers once. A missing node gives a null value, which ToJson turns
            // into a JSON null and ToObject turns into null.
            reference.AddListenerForSingleValueEvent(new ValueListener(
                snapshot => callback(ToJson(snapshot.Value).ToObject<T>(serializer), false),
                error => callback(null, true)));
        }

        public void Update<T>(string path, T graph)
        {
            // A null graph becomes a null token, which ToJava maps to a Java null; in Firebase,
            // setting null removes the node.
            var token = graph == null ? null : JToken.FromObject(graph, serializer);
            // The write is not awaited, and it is skipped when there is no reference, as with a
            // $uid path and nobody signed in.
            GetReference(path)?.SetValue(ToJava(token));
        }

        /// <summary>
        /// The node at the path, with $uid as the signed-in user's id; null when nobody is signed in.
        /// </summary>
        static DatabaseReference GetReference(string path)
        {
            var user = FirebaseAuth.Instance.CurrentUser;
            // Only $uid paths need a user; other paths, such as cities/default_city, resolve even
            // when nobody is signed in.
            if (path.Contains("$uid") && user == null)
            {
                return null;
            }
            // Replace accepts a null replacement, so a path without $uid passes through unchanged
            // when user is null.
            return FirebaseDatabase.Instance.GetReference(path.Replace("$uid", user?.Uid));
        }

        /// <summary>
        /// Walks the value recursively: maps become objects with string keys, lists become arrays,
        /// and Long, Double and Boolean become JSON values. Anything else, including Java strings,
        /// becomes a JSON string through ToString. For example, a map {x: Long 3} becomes {"x": 3}.
        /// </summary>
        static JToken ToJson(Java.Lang.Object value)
        {
            switch (value)
            {
                case null:
                    return JValue.CreateNull();
                case Java.Util.IMap map:
                    var node = new JObject();
                    var keys = map.KeySet().Iterator();
                    while (keys.HasNext)
                    {
                        var key = keys.Next();
                        node[key.ToString()] = ToJson(map.Get(key));
                    }
                    return node;
                case Java.Util.IList list:
                    // Items are read by index, so the JArray keeps the list's order.
                    return new JArray(Enumerable.Range(0, list.Size()).Select(i => ToJson(list.Get(i))));
                case Java.Lang.Boolean flag:
                    return new JValue(flag.BooleanValue());
                case Java.Lang.Long number:
                    return new JValue(number.LongValue());
                case Java.Lang.Double number:
                    return new JValue(number.DoubleValue());
                default:
                    return new JValue(value.ToString());
            }
        }

        /// <summary>
        /// Reverses ToJson for writes: objects become HashMaps keyed by Java strings, arrays become
        /// ArrayLists, integers become Long and floats become Double.
        /// </summary>
        static Java.Lang.Object ToJava(JToken token)
        {
            // token?.Type is null when token is null; that case, JSON null and every type not
            // listed fall to default and give a Java null.
            switch (token?.Type)
            {
                case JTokenType.Object:
                    var map = new Java.Util.HashMap();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        map.Put(new Java.Lang.String(property.Name), ToJava(property.Value));
                    }
                    return map;
                case JTokenType.Array:
                    var list = new Java.Util.ArrayList();
                    foreach (var item in token)
                    {
                        list.Add(ToJava(item));
                    }
                    return list;
                case JTokenType.Boolean:
                    return new Java.Lang.Boolean((bool)token);
                case JTokenType.Integer:
                    return new Java.Lang.Long((long)token);
                case JTokenType.Float:
                    return new Java.Lang.Double((double)token);
                case JTokenType.String:
                    return new Java.Lang.String((string)token);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Bridges Firebase's Java listener interface to two delegates, deriving from
        /// Java.Lang.Object as a Java interface implementation must.
        /// </summary>
        class ValueListener : Java.Lang.Object, IValueEventListener
        {
            readonly Action<DataSnapshot> onData;
            readonly Action<DatabaseError> onCancelled;

            public ValueListener(Action<DataSnapshot> onData, Action<DatabaseError> onCancelled)
            {
                this.onData = onData;
                this.onCancelled = onCancelled;
            }

            public void OnDataChange(DataSnapshot snapshot)
            {
                onData(snapshot);
            }

            public void OnCancelled(DatabaseError error)
            {
                onCancelled(error);
            }
        }
    }
}
