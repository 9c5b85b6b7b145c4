/*
 * Writes a movie (its settings, library and scenes) as the XML of the Animation.xml of a .hani
 * file and reads it back. The model (scenes, layers, sprites, frames, scripts, guides, folders) is
 * written element by element; every other value (the movie's settings, the library items and what
 * they hold) is written through its public read-write properties, one child element each, with a
 * Type attribute where the value's class is not the declared one; a colour is #AARRGGBB. Lists
 * are written as Entry elements, and so are the items of a list-like object (one with this[int],
 * Count and Add). Images, byte arrays and streams are media files in the Images folder of the
 * .hani file, named after the item's place in the library and a number ("3_1.png"); ToXml only
 * names them and Library.SaveMedia writes them, walking the library the same way.
 */
using Drarevex.Common.ZipLib.Zip;
using Drarevex.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace Drarevex.Common.Animation {

	internal class MovieXml {
		/// <summary>
		/// The folder of the .hani file that holds the media.
		/// </summary>
		const string MediaFolderName = "Images";

		/// <summary>
		/// Values of these kinds link model objects to each other: they are written as the model's
		/// structure, never as properties.
		/// </summary>
		static readonly Type[] Links = { typeof(ISceneHolder), typeof(Library), typeof(SceneList), typeof(Scene), typeof(Layer), typeof(Sprite), typeof(FrameScripts), typeof(ITimelineFrame), typeof(Timeline), typeof(MovieCookies) };
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
		static Dictionary<Type, PropertyInfo[]> PropertyCache = new Dictionary<Type, PropertyInfo[]>();

		XmlDocument Doc = new XmlDocument();
		/// <summary>
		/// Writing: the folder the media files are written to, or null to only name them.
		/// Reading: the folder the media files are read from.
		/// </summary>
		string MediaFolder;
		string MediaPrefix = "Movie";
		int MediaCount;
		/// <summary>
		/// The objects being written, so that a reference back to one of them is not followed.
		/// </summary>
		List<object> Writing = new List<object>();
		/// <summary>
		/// Reading: the movie the timelines read belong to.
		/// </summary>
		Movie Owner;

		#region Writing

		public static string ToXml(Movie Item) {
			MovieXml Writer = new MovieXml();
			XmlElement Root = Writer.Add(Writer.Doc, "Movie");
			Root.SetAttribute("Version", "1");
			Writer.WriteProperties(Root, Item, "Filename");
			Writer.WriteLibrary(Writer.Add(Root, "Library"), Item.Library);
			Writer.WriteScenes(Root, Item);
			return Writer.ToText();
		}

		public static string ToXml(TimelineData Item) {
			MovieXml Writer = new MovieXml();
			Writer.WriteHolder(Writer.Add(Writer.Doc, "Timeline"), Item);
			return Writer.ToText();
		}

		/// <summary>
		/// Writes the media files of the library into Folder.
		/// </summary>
		public static void SaveMedia(Library Items, string Folder) {
			MovieXml Writer = new MovieXml { MediaFolder = Folder };
			Writer.WriteLibrary(Writer.Add(Writer.Doc, "Library"), Items);
		}

		/// <summary>
		/// The frames (key frames with the name of their sprite's item, and frame scripts) as XML.
		/// </summary>
		public static string FramesToXml(IEnumerable<ITimelineFrame> Frames) {
			MovieXml Writer = new MovieXml();
			XmlElement Root = Writer.Add(Writer.Doc, "Frames");
			foreach (ITimelineFrame Item in Frames) {
				if (Item is ScriptFrame)
					Writer.WriteScript(Writer.Add(Root, "ScriptFrame"), (ScriptFrame)Item);
				else {
					XmlElement Frame = Writer.Add(Root, "Frame");
					Frame.SetAttribute("ItemName", Item.Parent.ItemName);
					Writer.WriteProperties(Frame, Item, "UseTimeline", "CenterBounds");
				}
			}
			return Writer.ToText();
		}

		string ToText() {
			StringBuilder Text = new StringBuilder();
			XmlWriterSettings Settings = new XmlWriterSettings { Indent = true, IndentChars = "\t", NewLineHandling = NewLineHandling.Entitize, OmitXmlDeclaration = true };
			using (XmlWriter Output = XmlWriter.Create(Text, Settings))
				Doc.Save(Output);
			return Text.ToString();
		}

		XmlElement Add(XmlNode Parent, string Name) {
			XmlElement Child = Doc.CreateElement(Name);
			Parent.AppendChild(Child);
			return Child;
		}

		void WriteLibrary(XmlElement Parent, Library Items) {
			foreach (LibraryFolder Folder in Items.FolderList)
				WriteProperties(Add(Parent, "Folder"), Folder);
			for (int i = 0; i < Items.AddedNames.Count; i++) {
				string Name = Items.AddedNames[i];
				MediaPrefix = i.ToString(Invariant);
				MediaCount = 0;
				XmlElement Item = Doc.CreateElement("Item");
				if (WriteValue(Item, Items[Name], typeof(ILibraryItem))) {
					Item.SetAttribute("Name", Name);
					Parent.AppendChild(Item);
				}
			}
		}

		void WriteHolder(XmlElement Parent, TimelineData Holder) {
			WriteProperties(Parent, Holder, "Filename");
			WriteScenes(Parent, Holder);
		}

		void WriteScenes(XmlElement Parent, ISceneHolder Holder) {
			for (int i = 0; i < Holder.SceneCount; i++) {
				Scene Item = Holder[i];
				XmlElement SceneElement = Add(Parent, "Scene");
				WriteProperties(SceneElement, Item);
				for (int j = 0; j < Item.GuideCount; j++)
					WriteProperties(Add(SceneElement, "Guide"), Item.GetGuide(j));
				for (int j = 0; j < Item.Scripts.Count; j++)
					WriteScript(Add(SceneElement, "ScriptFrame"), Item.Scripts[j]);
				for (int j = 0; j < Item.LayerCount; j++) {
					XmlElement LayerElement = Add(SceneElement, "Layer");
					WriteProperties(LayerElement, Item[j]);
					for (int k = 0; k < Item[j].Count; k++) {
						Sprite Placed = Item[j][k];
						XmlElement SpriteElement = Add(LayerElement, "Sprite");
						WriteProperties(SpriteElement, Placed);
						for (int l = 0; l < Placed.Count; l++)
							WriteProperties(Add(SpriteElement, "Frame"), Placed[l], "UseTimeline", "CenterBounds");
					}
				}
			}
		}

		void WriteScript(XmlElement Parent, ScriptFrame Item) {
			WriteValue(Add(Parent, "Time"), Item.Time, typeof(int));
			WriteValue(Add(Parent, "Script"), Item.Script, typeof(CustomValues.Script));
		}

		void WriteProperties(XmlElement Parent, object Item, params string[] Skip) {
			foreach (PropertyInfo Property in Properties(Item.GetType()))
				if (!Skip.Contains(Property.Name)) {
					XmlElement Child = Doc.CreateElement(Property.Name);
					if (WriteValue(Child, Property.GetValue(Item, null), Property.PropertyType))
						Parent.AppendChild(Child);
				}
		}

		/// <summary>
		/// Writes Value into Element; false (and nothing written) for an object that is already
		/// being written further up.
		/// </summary>
		bool WriteValue(XmlElement Element, object Value, Type Declared) {
			if (Value == null) {
				Element.SetAttribute("Null", "1");
				return true;
			}
			Type ValueType = Value.GetType();
			if (ValueType != Declared && !Declared.IsValueType)
				Element.SetAttribute("Type", ValueType.FullName);
			if (Value is string)
				Element.InnerText = (string)Value;
			else if (ValueType.IsEnum)
				Element.InnerText = Value.ToString();
			else if (Value is double)
				Element.InnerText = ((double)Value).ToString("R", Invariant);
			else if (Value is float)
				Element.InnerText = ((float)Value).ToString("R", Invariant);
			else if (ValueType.IsPrimitive || Value is decimal)
				Element.InnerText = Convert.ToString(Value, Invariant);
			else if (Value is HCColor) {
				HCColor Color = (HCColor)Value;
				Element.InnerText = "#" + Color.A.ToString("X2") + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");
			} else if (Value is HCImage)
				WriteMedia(Element, ".png", Filename => ((HCImage)Value).Save(Filename, HCImageFormats.Png));
			else if (Value is byte[])
				WriteMedia(Element, ".bin", Filename => File.WriteAllBytes(Filename, (byte[])Value));
			else if (Value is Stream)
				WriteMedia(Element, ".bin", Filename => {
					Stream Data = (Stream)Value;
					long Position = Data.Position;
					Data.Position = 0;
					using (FileStream Output = File.Create(Filename))
						Data.CopyTo(Output);
					Data.Position = Position;
				});
			else {
				if (Writing.Any(Item => ReferenceEquals(Item, Value)))
					return false;
				Writing.Add(Value);
				if (Value is TimelineData)
					WriteHolder(Element, (TimelineData)Value);
				else if (Value is IDictionary) {
					Type[] Types = ElementTypes(ValueType);
					foreach (DictionaryEntry Pair in (IDictionary)Value) {
						XmlElement Entry = Add(Element, "Entry");
						WriteValue(Add(Entry, "Key"), Pair.Key, Types[0]);
						WriteValue(Add(Entry, "Value"), Pair.Value, Types[1]);
					}
				} else if (Value is IList) {
					Type EntryType = ElementTypes(ValueType)[0];
					foreach (object Entry in (IList)Value) {
						XmlElement Child = Doc.CreateElement("Entry");
						if (WriteValue(Child, Entry, EntryType))
							Element.AppendChild(Child);
					}
				} else {
					WriteProperties(Element, Value);
					PropertyInfo Indexer;
					MethodInfo AddMethod;
					if (IsListLike(ValueType, out Indexer, out AddMethod)) {
						int Count = (int)ValueType.GetProperty("Count").GetValue(Value, null);
						for (int i = 0; i < Count; i++) {
							XmlElement Child = Doc.CreateElement("Entry");
							if (WriteValue(Child, Indexer.GetValue(Value, new object[] { i }), Indexer.PropertyType))
								Element.AppendChild(Child);
						}
					}
				}
				Writing.RemoveAt(Writing.Count - 1);
			}
			return true;
		}

		void WriteMedia(XmlElement Element, string Extension, Action<string> Save) {
			MediaCount++;
			string Name = MediaPrefix + "_" + MediaCount + Extension;
			Element.SetAttribute("Media", Name);
			if (MediaFolder != null)
				Save(Path.Combine(MediaFolder, Name));
		}

		#endregion

		#region Reading

		/// <summary>
		/// Reads the .hani file Filename into Item, which is cleared first.
		/// </summary>
		public static void Load(Movie Item, string Filename) {
			string Folder = Path.Combine(Path.GetTempPath(), "AnimatorLoad" + Guid.NewGuid().ToString("N"));
			try {
				new FastZip().ExtractZip(Filename, Folder, null);
				MovieXml Reader = new MovieXml { MediaFolder = Path.Combine(Folder, MediaFolderName), Owner = Item };
				Reader.Doc.PreserveWhitespace = true;
				Reader.Doc.Load(Path.Combine(Folder, "Animation.xml"));
				Reader.ReadMovie(Reader.Doc.DocumentElement, Item);
			} finally {
				if (Directory.Exists(Folder))
					Directory.Delete(Folder, true);
			}
		}

		void ReadMovie(XmlElement Root, Movie Item) {
			Item.Clear();
			ReadProperties(Root, Item, "Filename");
			XmlElement LibraryElement = Children(Root, "Library").FirstOrDefault();
			if (LibraryElement != null)
				ReadLibrary(LibraryElement, Item.Library);
			SceneList Scenes = ReadScenes(Root, Item);
			if (Scenes.Count > 0)
				Item.SceneList = Scenes;
		}

		void ReadLibrary(XmlElement Parent, Library Items) {
			foreach (XmlElement Folder in Children(Parent, "Folder")) {
				LibraryFolder NewFolder = new LibraryFolder();
				ReadProperties(Folder, NewFolder);
				Items.FolderList.Add(NewFolder);
			}
			foreach (XmlElement Element in Children(Parent, "Item")) {
				ILibraryItem Item = (ILibraryItem)ReadValue(Element, typeof(ILibraryItem));
				if (Item is Timeline && ((Timeline)Item).TimelineData != null)
					((Timeline)Item).TimelineData.ParentTimeline = (Timeline)Item;
				Items.Put(Element.GetAttribute("Name"), Item);
			}
		}

		SceneList ReadScenes(XmlElement Parent, ISceneHolder Holder) {
			SceneList Scenes = new SceneList();
			foreach (XmlElement SceneElement in Children(Parent, "Scene")) {
				Scene Item = new Scene { Parent = Holder };
				ReadProperties(SceneElement, Item);
				foreach (XmlElement GuideElement in Children(SceneElement, "Guide")) {
					Guide NewGuide = new Guide();
					ReadProperties(GuideElement, NewGuide);
					Item.AddGuide(NewGuide.Vertical, NewGuide.Value);
				}
				foreach (XmlElement ScriptElement in Children(SceneElement, "ScriptFrame"))
					Item.Scripts.Add(ReadScript(ScriptElement, Item));
				foreach (XmlElement LayerElement in Children(SceneElement, "Layer")) {
					Layer NewLayer = new Layer();
					ReadProperties(LayerElement, NewLayer);
					Item.AddLayer(Item.LayerCount, NewLayer);
					foreach (XmlElement SpriteElement in Children(LayerElement, "Sprite")) {
						Sprite Placed = new Sprite(NewLayer);
						ReadProperties(SpriteElement, Placed);
						NewLayer.AddSprite(NewLayer.Count, Placed);
						foreach (XmlElement FrameElement in Children(SpriteElement, "Frame")) {
							Frame Key = new Frame(Placed);
							ReadProperties(FrameElement, Key, "UseTimeline", "CenterBounds");
							Placed.AddFrame(Key);
						}
					}
				}
				Scenes.Value.Add(Item);
			}
			return Scenes;
		}

		ScriptFrame ReadScript(XmlElement Element, Scene Owner) {
			return new ScriptFrame {
				ParentScene = Owner,
				Time = (int)ReadValue(Children(Element, "Time").First(), typeof(int)),
				Script = (CustomValues.Script)ReadValue(Children(Element, "Script").First(), typeof(CustomValues.Script))
			};
		}

		/// <summary>
		/// The frames of FramesToXml read back, in their order: frame scripts of no scene yet, and
		/// key frames each held by a sprite of no layer that stands for its item (one sprite an
		/// item name).
		/// </summary>
		public static List<ITimelineFrame> FramesFromXml(string Text) {
			MovieXml Reader = new MovieXml();
			Reader.Doc.PreserveWhitespace = true;
			Reader.Doc.LoadXml(Text);
			List<ITimelineFrame> Result = new List<ITimelineFrame>();
			Dictionary<string, Sprite> Holders = new Dictionary<string, Sprite>();
			foreach (XmlElement Element in Reader.Doc.DocumentElement.ChildNodes.OfType<XmlElement>()) {
				if (Element.Name == "ScriptFrame") {
					Result.Add(Reader.ReadScript(Element, null));
				} else {
					string Name = Element.GetAttribute("ItemName");
					if (!Holders.ContainsKey(Name))
						Holders[Name] = new Sprite(null) { ItemName = Name };
					Frame Key = new Frame(Holders[Name]);
					Reader.ReadProperties(Element, Key, "UseTimeline", "CenterBounds");
					Holders[Name].AddFrame(Key);
					Result.Add(Key);
				}
			}
			return Result;
		}

		void ReadProperties(XmlElement Parent, object Item, params string[] Skip) {
			foreach (PropertyInfo Property in Properties(Item.GetType()))
				if (!Skip.Contains(Property.Name)) {
					XmlElement Child = Children(Parent, Property.Name).FirstOrDefault();
					if (Child != null)
						Property.SetValue(Item, ReadValue(Child, Property.PropertyType), null);
				}
		}

		object ReadValue(XmlElement Element, Type Declared) {
			if (Element.GetAttribute("Null") == "1")
				return null;
			Type ValueType = Element.HasAttribute("Type") ? FindType(Element.GetAttribute("Type")) : Declared;
			ValueType = Nullable.GetUnderlyingType(ValueType) ?? ValueType;
			string Text = Element.InnerText;
			if (ValueType == typeof(string))
				return Text;
			if (ValueType.IsEnum)
				return Enum.Parse(ValueType, Text);
			if (ValueType.IsPrimitive || ValueType == typeof(decimal))
				return Convert.ChangeType(Text, ValueType, Invariant);
			if (ValueType == typeof(HCColor)) {
				uint Color = uint.Parse(Text.Substring(1), NumberStyles.HexNumber, Invariant);
				return new HCColor((int)(Color >> 24), new HCColor((int)(Color >> 16) & 255, (int)(Color >> 8) & 255, (int)Color & 255));
			}
			if (Element.HasAttribute("Media"))
				return ReadMedia(Path.Combine(MediaFolder, Element.GetAttribute("Media")), ValueType);
			if (ValueType == typeof(TimelineData)) {
				TimelineData Holder = new TimelineData { ParentMovie = Owner };
				ReadProperties(Element, Holder, "Filename");
				SceneList Scenes = ReadScenes(Element, Holder);
				if (Scenes.Count > 0)
					Holder.SceneList = Scenes;
				return Holder;
			}
			if (ValueType.IsArray) {
				List<XmlElement> Entries = Children(Element, "Entry").ToList();
				Array Result = Array.CreateInstance(ValueType.GetElementType(), Entries.Count);
				for (int i = 0; i < Entries.Count; i++)
					Result.SetValue(ReadValue(Entries[i], ValueType.GetElementType()), i);
				return Result;
			}
			object Value = Create(ValueType);
			if (Value is IDictionary) {
				Type[] Types = ElementTypes(ValueType);
				foreach (XmlElement Entry in Children(Element, "Entry"))
					((IDictionary)Value)[ReadValue(Children(Entry, "Key").First(), Types[0])] = ReadValue(Children(Entry, "Value").First(), Types[1]);
			} else if (Value is IList) {
				Type EntryType = ElementTypes(ValueType)[0];
				foreach (XmlElement Entry in Children(Element, "Entry"))
					((IList)Value).Add(ReadValue(Entry, EntryType));
			} else {
				ReadProperties(Element, Value);
				PropertyInfo Indexer;
				MethodInfo AddMethod;
				if (IsListLike(ValueType, out Indexer, out AddMethod))
					foreach (XmlElement Entry in Children(Element, "Entry"))
						AddMethod.Invoke(Value, new object[] { ReadValue(Entry, Indexer.PropertyType) });
			}
			return Value;
		}

		static object ReadMedia(string Filename, Type ValueType) {
			if (!File.Exists(Filename))
				return null;
			if (ValueType == typeof(HCImage))
				return new HCImage(Filename);
			byte[] Data = File.ReadAllBytes(Filename);
			if (ValueType == typeof(byte[]))
				return Data;
			return new MemoryStream(Data);
		}

		/// <summary>
		/// A new object of the type: made by its constructor without arguments, else by its shortest
		/// constructor (a movie argument gets the movie being read, others their default), else
		/// left blank for its properties to be set.
		/// </summary>
		object Create(Type ValueType) {
			if (ValueType.IsValueType || ValueType.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(ValueType);
			ConstructorInfo Shortest = ValueType.GetConstructors().OrderBy(Item => Item.GetParameters().Length).FirstOrDefault();
			if (Shortest != null) {
				try {
					return Shortest.Invoke(Shortest.GetParameters().Select(Item => Item.ParameterType.IsAssignableFrom(typeof(Movie)) ? Owner : (Item.ParameterType.IsValueType ? Activator.CreateInstance(Item.ParameterType) : null)).ToArray());
				} catch (TargetInvocationException) {
				}
			}
			return FormatterServices.GetUninitializedObject(ValueType);
		}

		static IEnumerable<XmlElement> Children(XmlElement Parent, string Name) {
			foreach (XmlNode Child in Parent.ChildNodes)
				if (Child is XmlElement && Child.Name == Name)
					yield return (XmlElement)Child;
		}

		static Type FindType(string Name) {
			foreach (Assembly Loaded in AppDomain.CurrentDomain.GetAssemblies()) {
				Type Found = Loaded.GetType(Name);
				if (Found != null)
					return Found;
			}
			throw new TypeLoadException(Name);
		}

		#endregion

		/// <summary>
		/// The public properties of the type that can be read and written, less the model links.
		/// </summary>
		static PropertyInfo[] Properties(Type ItemType) {
			PropertyInfo[] Result;
			lock (PropertyCache) {
				if (!PropertyCache.TryGetValue(ItemType, out Result)) {
					Result = ItemType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
						.Select(Item => Item.Name).Distinct()
						.Select(Name => UndoHistory.FindProperty(ItemType, Name))
						.Where(Item => Item.GetIndexParameters().Length == 0 && Item.GetGetMethod() != null && Item.GetSetMethod() != null
							&& !(Item.PropertyType != typeof(TimelineData) && Links.Any(Link => Link.IsAssignableFrom(Item.PropertyType))))
						.ToArray();
					PropertyCache.Add(ItemType, Result);
				}
			}
			return Result;
		}

		/// <summary>
		/// The entry type of a list (or the key and value types of a dictionary).
		/// </summary>
		static Type[] ElementTypes(Type ListType) {
			if (ListType.IsArray)
				return new Type[] { ListType.GetElementType() };
			for (Type T = ListType; T != null; T = T.BaseType)
				if (T.IsGenericType)
					return T.GetGenericArguments();
			return new Type[] { typeof(object), typeof(object) };
		}

		/// <summary>
		/// Whether the type keeps items it gives through this[int] and Count and takes through Add.
		/// </summary>
		static bool IsListLike(Type ItemType, out PropertyInfo Indexer, out MethodInfo AddMethod) {
			Indexer = ItemType.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(Item => Item.GetIndexParameters().Length == 1 && Item.GetIndexParameters()[0].ParameterType == typeof(int));
			PropertyInfo Found = Indexer;
			AddMethod = Found == null ? null : ItemType.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(Item => Item.Name == "Add" && Item.GetParameters().Length == 1 && Item.GetParameters()[0].ParameterType == Found.PropertyType);
			return AddMethod != null && ItemType.GetProperty("Count", typeof(int)) != null;
		}
	}
}
