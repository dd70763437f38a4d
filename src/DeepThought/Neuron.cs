/*
 * Builds a named, ordered tree from XML and carries messages and text changes through it. generate
 * turns each element into a neuron whose class is looked up by tag, with short aliases and a
 * reflection cache. Each attribute becomes a child holding its text, and element text becomes the
 * neuron's own text. onMessage and PostRender walk down over a copy of the children. Setting Text
 * walks up the parents until one onChange returns true.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// A node of the data tree made from XML: a name, a text and ordered children.
	/// Messages travel down the tree, text changes travel up it.
	/// </summary>
	public class Neuron
	{
		/// <summary>
		/// AudioFacade and BrainUserAccountFacade answer this message by running their setup,
		/// guarded so it happens once.
		/// </summary>
		public const string INITIALISE_STRING = "initialise";

		//short tags of the data and the class each one makes
		private static readonly Dictionary<string, string> TAG_CLASSES = new Dictionary<string, string>
		{
			{ "dock", "GUIScreenDock" },
		};

		//tag -> Neuron subclass (null when the tag is no class)
		private static readonly Dictionary<string, Type> _typeCache = new Dictionary<string, Type>();

		private string _name;
		private string _text;
		private Neuron _parent;
		private readonly List<Neuron> _children = new List<Neuron>();
		private CreationParameters _parameters;

		/// <summary>
		/// The name is taken from the parameters here, so a subclass constructor can already read
		/// getName(). Children are appended in creation order.
		/// </summary>
		public Neuron(Neuron parent, CreationParameters parameters)
		{
			_parameters = parameters;
			_name = (parameters != null) ? parameters.name : null;

			if (parent != null)
			{
				_parent = parent;
				parent._children.Add(this);
			}
		}

		//accessors
		public string Text
		{
			get { return _text; }
			set
			{
				// Assigning the same text again raises no change notice.
				if (_text == value)
					return;

				_text = value;
				notifyChange();
			}
		}

		public bool Boolean
		{
			get
			{
				// Null or empty text is false. Otherwise bool.TryParse accepts "true" or "false"
				// in any case, and any other text is true only when it is "1". For example, "yes"
				// gives false. The setter writes "True" or "False".
				if (string.IsNullOrEmpty(_text))
					return false;

				bool result;
				if (bool.TryParse(_text.Trim(), out result))
					return result;

				return _text.Trim() == "1";
			}
			set { Text = value.ToString(); }
		}

		public int numChildren { get { return _children.Count; } }

		public string getName()
		{
			return _name;
		}

		public Neuron getParent()
		{
			return _parent;
		}

		//children
		public Neuron getChild(int i)
		{
			// An out-of-range index gives null instead of throwing.
			if (i < 0 || i >= _children.Count)
				return null;

			return _children[i];
		}

		public Neuron getChild(string name)
		{
			Neuron child = tryGetChild(name);

			if (child == null)
				Debug.LogWarning(string.Format("Neuron '{0}' has no child '{1}'", getPath(), name));

			return child;
		}

		public Neuron getChild(string name, bool create)
		{
			Neuron child = tryGetChild(name);

			// A child made here has null text, unlike one made by VerifyProperty.
			if (child == null && create)
				child = new Neuron(this, new CreationParameters(ownerOf(this), name));

			return child;
		}

		public Neuron tryGetChild(string name)
		{
			// When names repeat, the first child in order wins.
			for (int i = 0; i < _children.Count; i++)
			{
				if (_children[i]._name == name)
					return _children[i];
			}

			return null;
		}

		public void getChildren(List<Neuron> result)
		{
			result.AddRange(_children);
		}

		//moves the child under this neuron, out of its old parent
		public void addChild(Neuron child)
		{
			if (child == null || child == this)
				return;

			// Removing the child from its old list keeps a neuron in one parent's children only.
			if (child._parent != null)
				child._parent._children.Remove(child);

			child._parent = this;
			_children.Add(child);
		}

		//paths
		public Neuron getNeuron(string path)
		{
			Neuron neuron = tryGetNeuron(path);

			if (neuron == null)
				Debug.LogWarning(string.Format("Neuron '{0}' has no neuron at '{1}'", getPath(), path));

			return neuron;
		}

		public Neuron tryGetNeuron(string path)
		{
			if (path == null)
				return null;

			Neuron current = this;
			string[] parts = path.Split('/');

			for (int i = 0; i < parts.Length && current != null; i++)
			{
				// Empty segments are skipped, so "/a//b" reads as "a/b", and "" returns this
				// neuron.
				if (parts[i].Length == 0)
					continue;

				current = current.tryGetChild(parts[i]);
			}

			return current;
		}

		//the child of that name, made with the default text when missing
		public Neuron VerifyProperty(string name, string defaultValue)
		{
			Neuron child = tryGetChild(name);

			if (child == null)
			{
				child = new Neuron(this, new CreationParameters(ownerOf(this), name));
				// The default is written to the field directly, so making the property raises no
				// onChange.
				child._text = defaultValue;
			}

			return child;
		}

		//messages go down
		public virtual void onMessage(Neuron message, Neuron result)
		{
			//a copy, as a handler may move neurons about
			List<Neuron> children = new List<Neuron>(_children);

			for (int i = 0; i < children.Count; i++)
				children[i].onMessage(message, result);
		}

		//changes go up, until a parent handles them
		public virtual bool onChange(string path)
		{
			return false;
		}

		public virtual void PostRender()
		{
			List<Neuron> children = new List<Neuron>(_children);

			for (int i = 0; i < children.Count; i++)
				children[i].PostRender();
		}

		private void notifyChange()
		{
			string path = _name;
			Neuron parent = _parent;

			while (parent != null)
			{
				// For example, setting Text on "volume" under "audio" under "root" first asks
				// audio with "volume". If audio returns false, root is asked with "audio/volume".
				if (parent.onChange(path))
					return;

				path = parent._name + "/" + path;
				parent = parent._parent;
			}
		}

		private string getPath()
		{
			return (_parent == null) ? _name : _parent.getPath() + "/" + _name;
		}

		private static object ownerOf(Neuron neuron)
		{
			return (neuron._parameters != null) ? neuron._parameters.owner : null;
		}

		//building from xml
		public static Neuron generate(string xml, object owner)
		{
			if (string.IsNullOrEmpty(xml))
				return null;

			XDocument document = XDocument.Parse(xml);

			return createNeuron(document.Root, null, owner);
		}

		private static Neuron createNeuron(XElement element, Neuron parent, object owner)
		{
			string tag = element.Name.LocalName;
			XAttribute nameAttribute = element.Attribute("name");
			// An element without a name attribute is named by its tag. For example, <dock
			// name="main"> makes a GUIScreenDock named "main".
			string name = (nameAttribute != null) ? nameAttribute.Value : tag;

			Neuron neuron = construct(findType(tag), parent, new CreationParameters(owner, name));

			foreach (XAttribute attribute in element.Attributes())
			{
				if (attribute.Name.LocalName == "name")
					continue;

				// Attribute children come before element children and get their text without
				// change notices.
				Neuron property = new Neuron(neuron, new CreationParameters(owner, attribute.Name.LocalName));
				property._text = attribute.Value;
			}

			string text = null;
			foreach (XNode node in element.Nodes())
			{
				XText textNode = node as XText;
				if (textNode != null)
					text += textNode.Value;
			}

			if (text != null)
			{
				text = text.Trim();
				// All text nodes are joined and then trimmed. Whitespace-only text becomes "" on a
				// leaf, while an element with children keeps null text.
				if (text.Length > 0 || !element.HasElements)
					neuron._text = text;
			}

			foreach (XElement child in element.Elements())
				createNeuron(child, neuron, owner);

			return neuron;
		}

		private static Neuron construct(Type type, Neuron parent, CreationParameters parameters)
		{
			if (type == typeof(Neuron))
				return new Neuron(parent, parameters);

			try
			{
				// The type needs a public constructor taking (Neuron, CreationParameters).
				return (Neuron)Activator.CreateInstance(type, new object[] { parent, parameters });
			}
			catch (TargetInvocationException e)
			{
				// This rethrows the constructor's own exception with its stack. Throw() always
				// raises, so the following throw is never reached.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private static Type findType(string tag)
		{
			string className;
			if (!TAG_CLASSES.TryGetValue(tag, out className))
				className = tag;

			// The lock guards the shared static cache.
			lock (_typeCache)
			{
				Type cached;
				if (_typeCache.TryGetValue(className, out cached))
					return cached ?? typeof(Neuron);

				Type found = null;

				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						// For an assembly that only partly loads, the types that did load are
						// used, and the null entries are skipped below.
						types = e.Types;
					}

					foreach (Type type in types)
					{
						// Matching is by simple name only, so with duplicates, the first
						// non-abstract Neuron subclass found in assembly order is used.
						if (type != null && type.Name == className && typeof(Neuron).IsAssignableFrom(type) && !type.IsAbstract)
						{
							found = type;
							break;
						}
					}

					if (found != null)
						break;
				}

				//a tag that is no class is remembered once an assembly holding classes is loaded
				_typeCache[className] = found;

				// A tag that names no class becomes a plain Neuron.
				return found ?? typeof(Neuron);
			}
		}
	}
}
