/*
 * Parse turns text into a System.Text.Json JsonNode tree and wraps it in Node. Node is a thin view
 * that answers member lookups, string and int reads and array listings. Children are wrapped anew
 * on every access, so two lookups of one key give two Node objects over the same JsonNode.
 * SetDictValue writes into that tree, so ToString on any node over it shows the change.
 * JsonNode_Object is a fresh JsonObject behind a Node, used only to build and print.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ElnoTor.Core
{
    /// <summary>
    /// The framework's JSON reader and writer (over System.Text.Json): Parse gives a node tree;
    /// JsonNode_Object builds an object whose ToString is its JSON text.
    /// </summary>
    public static class SArJson
    {
        public interface IJsonNode
        {
            /// <summary>The member of that name of an object node; null when there is none.</summary>
            IJsonNode GetDictItem(string key);
            /// <summary>
            /// True only for an object node that has the key with a non-null value; a member set to
            /// JSON null counts as missing.
            /// </summary>
            bool TryGetDictItem(string key, out IJsonNode value);
            /// <summary>A string value as it is, any other value as its JSON text.</summary>
            string AsString();
            /// <summary>
            /// Numbers are cut toward zero, so 2.9 gives 2; a string such as "42" is parsed to 42.
            /// </summary>
            int AsInt();
            /// <summary>
            /// Not an array gives an empty sequence. The list is built when called, and JSON null
            /// elements come out as null entries.
            /// </summary>
            IEnumerable<IJsonNode> AsList();
            /// <summary>
            /// An existing key is overwritten. The cast throws InvalidCastException when the node
            /// is not an object.
            /// </summary>
            void SetDictValue(string key, string value);
        }

        public static IJsonNode Parse(string text)
        {
            // Invalid text throws JsonException; the text null gives a null result through Wrap.
            return Wrap(JsonNode.Parse(text));
        }

        static IJsonNode Wrap(JsonNode node)
        {
            return node == null ? null : new Node(node);
        }

        class Node : IJsonNode
        {
            protected readonly JsonNode node;

            public Node(JsonNode node)
            {
                this.node = node;
            }

            public IJsonNode GetDictItem(string key)
            {
                IJsonNode value;
                // The bool is not needed, since value is already null on a miss.
                TryGetDictItem(key, out value);
                return value;
            }

            public bool TryGetDictItem(string key, out IJsonNode value)
            {
                JsonNode item;
                var obj = node as JsonObject;
                if (obj != null && obj.TryGetPropertyValue(key, out item) && item != null)
                {
                    value = new Node(item);
                    return true;
                }
                value = null;
                return false;
            }

            public string AsString()
            {
                var v = node as JsonValue;
                if (v != null && v.GetValueKind() == JsonValueKind.String)
                {
                    return v.GetValue<string>();
                }
                // Any other node gives its compact JSON, so the number 5 gives "5" and an object
                // gives its full text.
                return node.ToJsonString();
            }

            public int AsInt()
            {
                var v = node as JsonValue;
                if (v != null && v.GetValueKind() == JsonValueKind.Number)
                {
                    // Read as double so that fractional numbers do not throw: 7.0 gives 7 and 2.5
                    // gives 2.
                    return (int)v.GetValue<double>();
                }
                // Strings such as "12" parse to 12; true, or any text that is not an integer,
                // throws FormatException.
                return int.Parse(AsString());
            }

            public IEnumerable<IJsonNode> AsList()
            {
                var a = node as JsonArray;
                return a == null ? Enumerable.Empty<IJsonNode>() : a.Select(Wrap).ToList();
            }

            public void SetDictValue(string key, string value)
            {
                ((JsonObject)node)[key] = value;
            }

            /// <summary>
            /// Compact JSON text of the wrapped node.
            /// </summary>
            public override string ToString()
            {
                return node.ToJsonString();
            }
        }

        /// <summary>
        /// A new JSON object.
        /// </summary>
        public class JsonNode_Object
        {
            /// <summary>
            /// Owns its JsonObject, so each JsonNode_Object starts empty and prints as {} until a
            /// value is set.
            /// </summary>
            readonly Node node = new Node(new JsonObject());

            public void SetDictValue(string key, string value) { node.SetDictValue(key, value); }
            public override string ToString() { return node.ToString(); }
        }
    }
}
