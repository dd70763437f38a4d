// Stand-in for the Unity engine: reads the plain-text prefab format into a template GameObject.
//   Root | ComponentA field=value other="a value with spaces" | ComponentB
//   Root/Child tag=Enemy layer=Enemy active=false position=0,1,0 rotation=0,90,0 | Camera orthographicSize=5
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class Prefab
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private class Assignment
        {
            public object target;
            public string member;
            public string value;
            public int line;
        }

        /// <summary>A template (not in the scene). `register` is told the root before references are read.</summary>
        internal static GameObject Parse(string prefabName, string text, string file, Action<GameObject> register)
        {
            Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
            List<Assignment> assignments = new List<Assignment>();
            GameObject root = null;
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                List<string> segments = Split(line, '|');
                List<string> head = Split(segments[0], ' ', '\t');
                if (head.Count == 0) throw Error(file, n, "a line without a path");
                string path = Unquote(head[0]).Trim('/');
                int slash = path.LastIndexOf('/');
                string name = slash < 0 ? path : path.Substring(slash + 1);
                GameObject go = new GameObject(name, false);
                if (slash < 0)
                {
                    if (root != null) throw Error(file, n, "a second root '" + path + "'");
                    root = go;
                }
                else
                {
                    GameObject parent;
                    if (!byPath.TryGetValue(path.Substring(0, slash), out parent))
                        throw Error(file, n, "the parent of '" + path + "' is not on an earlier line");
                    go.transform.SetParent(parent.transform, false);
                }
                if (byPath.ContainsKey(path)) throw Error(file, n, "'" + path + "' twice");
                byPath[path] = go;

                for (int i = 1; i < head.Count; i++)
                {
                    string k, v;
                    Pair(head[i], file, n, out k, out v);
                    switch (k)
                    {
                        case "tag": go.tag = v; break;
                        case "layer":
                            int layer;
                            if (!int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out layer))
                                layer = LayerMask.NameToLayer(v);
                            if (layer < 0) throw Error(file, n, "no layer named '" + v + "'");
                            go.layer = layer;
                            break;
                        case "active": go.active = bool.Parse(v); break;
                        case "position": go.transform.localPosition = (Vector3)Floats(v, typeof(Vector3)); break;
                        case "rotation": go.transform.localEulerAngles = (Vector3)Floats(v, typeof(Vector3)); break;
                        default: throw Error(file, n, "unknown GameObject setting '" + k + "'");
                    }
                }

                for (int s = 1; s < segments.Count; s++)
                {
                    List<string> parts = Split(segments[s], ' ', '\t');
                    if (parts.Count == 0) continue;
                    Type type = FindType(parts[0]);
                    if (type == null) throw Error(file, n, "no component type '" + parts[0] + "'");
                    Component c;
                    if (type == typeof(Transform)) c = go.transform;
                    else
                    {
                        c = (Component)Activator.CreateInstance(type, true);
                        go.AttachComponent(c);
                    }
                    for (int i = 1; i < parts.Count; i++)
                    {
                        string k, v;
                        Pair(parts[i], file, n, out k, out v);
                        assignments.Add(new Assignment { target = c, member = k, value = v, line = n });
                    }
                }
            }
            if (root == null) throw Error(file, 0, "no objects");
            root.name = prefabName;
            register(root);

            foreach (Assignment a in assignments)
            {
                try
                {
                    Set(a.target, a.member, a.value, byPath);
                }
                catch (Exception e)
                {
                    throw Error(file, a.line, a.target.GetType().Name + "." + a.member + "=" + a.value + ": " + e.Message);
                }
            }
            return root;
        }

        private static Exception Error(string file, int line, string what)
        {
            return new FormatException("Prefab " + file + " line " + (line + 1) + ": " + what);
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (_types.TryGetValue(name, out found)) return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false) ?? asm.GetType("UnityEngine." + name, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
            }
            _types[name] = found;
            return found;
        }

        private static void Set(object target, string member, string value, Dictionary<string, GameObject> byPath)
        {
            Type type = target.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            FieldInfo f = type.GetField(member, flags);
            if (f != null)
            {
                f.SetValue(target, Convert(value, f.FieldType, byPath));
                return;
            }
            PropertyInfo p = type.GetProperty(member, flags);
            if (p != null && p.CanWrite && p.GetSetMethod() != null)
            {
                p.SetValue(target, Convert(value, p.PropertyType, byPath), null);
                return;
            }
            throw new MissingMemberException("no public field or settable property '" + member + "'");
        }

        internal static object Convert(string raw, Type t, Dictionary<string, GameObject> byPath)
        {
            if (t == typeof(string)) return raw;
            if (t.IsEnum) return Enum.Parse(t, raw, true);
            if (t == typeof(int)) return int.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(double)) return double.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(long)) return long.Parse(raw, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(raw);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion))
                return Floats(raw, t);
            if (t.IsArray)
            {
                string[] items = Items(raw);
                Array a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], t.GetElementType(), byPath), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (string item in Items(raw)) list.Add(Convert(item, t.GetGenericArguments()[0], byPath));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Reference(raw, t, byPath);
            throw new FormatException("a value of type " + t.Name + " cannot be written in a prefab");
        }

        private static string[] Items(string raw)
        {
            if (raw.Trim().Length == 0) return new string[0];
            string[] items = raw.Split(';');
            for (int i = 0; i < items.Length; i++) items[i] = items[i].Trim();
            return items;
        }

        // An object of this prefab by its path, else a Resources path (another prefab, a texture, a text...).
        private static object Reference(string raw, Type t, Dictionary<string, GameObject> byPath)
        {
            if (raw.Length == 0 || raw == "null") return null;
            GameObject go;
            if (byPath.TryGetValue(raw.Trim('/'), out go)) return FromGameObject(go, t, raw);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                go = Resources.Load(raw, typeof(GameObject)) as GameObject;
                if (go == null) throw new FormatException("no object '" + raw + "' in this prefab or in Resources");
                return FromGameObject(go, t, raw);
            }
            Object o = Resources.Load(raw, t);
            if (o == null) throw new FormatException("no " + t.Name + " '" + raw + "' in Resources");
            return o;
        }

        private static object FromGameObject(GameObject go, Type t, string raw)
        {
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            Component c = go.GetComponent(t);
            if (c == null) throw new FormatException("'" + raw + "' has no " + t.Name);
            return c;
        }

        internal static object Floats(string raw, Type t)
        {
            string[] parts = raw.Split(',');
            float[] v = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            float Get(int i) { return i < v.Length ? v[i] : 0f; }
            if (t == typeof(Vector2)) return new Vector2(Get(0), Get(1));
            if (t == typeof(Vector3)) return new Vector3(Get(0), Get(1), Get(2));
            if (t == typeof(Quaternion)) return Quaternion.Euler(Get(0), Get(1), Get(2));
            if (t == typeof(Color)) return new Color(Get(0), Get(1), Get(2), v.Length > 3 ? v[3] : 1f);
            return new Rect(Get(0), Get(1), Get(2), Get(3));
        }

        // key=value, the value's quotes removed.
        private static void Pair(string token, string file, int n, out string key, out string value)
        {
            int eq = token.IndexOf('=');
            if (eq <= 0) throw Error(file, n, "'" + token + "' is not name=value");
            key = token.Substring(0, eq);
            value = Unquote(token.Substring(eq + 1));
        }

        private static string Unquote(string s)
        {
            if (s.IndexOf('"') < 0) return s;
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length && s[i + 1] == '"') { b.Append('"'); i++; }
                else if (c != '"') b.Append(c);
            }
            return b.ToString();
        }

        // Splits at any separator outside double quotes; the pieces keep their quotes.
        private static List<string> Split(string s, params char[] separators)
        {
            List<string> result = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length && s[i + 1] == '"') { cur.Append(c).Append('"'); i++; continue; }
                if (c == '"') quoted = !quoted;
                if (!quoted && Array.IndexOf(separators, c) >= 0)
                {
                    if (cur.ToString().Trim().Length > 0) result.Add(cur.ToString().Trim());
                    cur.Clear();
                    continue;
                }
                cur.Append(c);
            }
            if (cur.ToString().Trim().Length > 0 || separators[0] == '|') result.Add(cur.ToString().Trim());
            return result;
        }
    }
}
