/*
 * Records edits so they can be undone and redone: property changes (kept as the old values),
 * items added to, removed from or moved within a parent list, and renames. RunUndo and RunRedo
 * return the object they changed, so the caller can select it. The parent lists it knows are a
 * scene's layers, a layer's sprites, a sprite's key frames, a scene's frame scripts, a drawing's
 * layers and a drawing layer's shapes (frames and scripts keep time order whatever the index);
 * renames are of library items and folders and of drawing layers. A recorded step marks the movie
 * changed (LocalChange.Saved). Each undone or redone step is announced through
 * GlobalChange.ChangeValue so the views refresh.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Drarevex.Common.Animation;
using Drarevex.Common.VectorDrawing;

namespace Drarevex.Core {
	public class UndoHistory {
		/// <summary>
		/// One recorded edit. Targets and Properties are set for property changes, so that a run of
		/// the same change (a drag, a held key) is kept as one step.
		/// </summary>
		class Step {
			public Func<object> Undo;
			public Func<object> Redo;
			public object[] Targets;
			public string[] Properties;
			public DateTime When;
		}

		/// <summary>
		/// Property changes of the same targets closer together than this are one step.
		/// </summary>
		static readonly TimeSpan MergeTime = TimeSpan.FromSeconds(1);

		List<Step> Steps = new List<Step>();
		/// <summary>
		/// The number of steps that are done: RunUndo undoes Steps[Position - 1].
		/// </summary>
		int Position;

		/// <summary>
		/// Name says what the history belongs to (for example "Drawing").
		/// </summary>
		public UndoHistory(string Name) {
		}

		/// <summary>
		/// Records the current value of the property of Item, or of each item when Item is an array.
		/// </summary>
		public void ChangeProperty(object Item, string Property) {
			RecordProperties(Item, ToTargets(Item), new string[] { Property });
		}
		public void ChangeTwoProperties(object Item, string Property1, string Property2) {
			RecordProperties(Item, ToTargets(Item), new string[] { Property1, Property2 });
		}
		/// <summary>
		/// Records the current value of the indexed property of Item (for example point A of line Index).
		/// </summary>
		public void ChangeIndexProperty(object Item, int Index, string Property) {
			object[] Targets = ToTargets(Item);
			for (int i = 0; i < Targets.Length; i++)
				Targets[i] = GetIndexed(Targets[i], Index);
			RecordProperties(Item, Targets, new string[] { Property });
		}
		public void AddItem(object Parent, int Index, object Item) {
			int At = Index;
			Add(new Step {
				Undo = () => { At = IndexOf(Parent, Item); Remove(Parent, Item); GlobalChange.ChangeValue(Parent, "RemoveItem"); return Parent; },
				Redo = () => { Insert(Parent, At, Item); GlobalChange.ChangeValue(Parent, "AddItem"); return Item; }
			});
		}
		public void RemoveItem(object Parent, int Index, object Item) {
			Add(new Step {
				Undo = () => { Insert(Parent, Index, Item); GlobalChange.ChangeValue(Parent, "AddItem"); return Item; },
				Redo = () => { Remove(Parent, Item); GlobalChange.ChangeValue(Parent, "RemoveItem"); return Parent; }
			});
		}
		public void MoveItem(object Parent, int OldIndex, int NewIndex, object Item) {
			MoveFolderItem(Parent, Parent, OldIndex, NewIndex, Item);
		}
		/// <summary>
		/// Records a move of Item from OldParent at OldIndex to NewParent at NewIndex.
		/// </summary>
		public void MoveFolderItem(object OldParent, object NewParent, int OldIndex, int NewIndex, object Item) {
			Add(new Step {
				Undo = () => { Remove(NewParent, Item); Insert(OldParent, OldIndex, Item); GlobalChange.ChangeValue(OldParent, "MoveItem"); return Item; },
				Redo = () => { Remove(OldParent, Item); Insert(NewParent, NewIndex, Item); GlobalChange.ChangeValue(NewParent, "MoveItem"); return Item; }
			});
		}
		public void RenameItem(object Parent, string OldName, string NewName) {
			Add(new Step {
				Undo = () => Rename(Parent, NewName, OldName, false),
				Redo = () => Rename(Parent, OldName, NewName, false)
			});
		}
		public void RenameFolder(object Parent, string OldName, string NewName) {
			Add(new Step {
				Undo = () => Rename(Parent, NewName, OldName, true),
				Redo = () => Rename(Parent, OldName, NewName, true)
			});
		}
		public object RunUndo() {
			if (Position == 0)
				return null;
			Position--;
			LocalChange.Saved = false;
			return Steps[Position].Undo();
		}
		public object RunRedo() {
			if (Position == Steps.Count)
				return null;
			Position++;
			LocalChange.Saved = false;
			return Steps[Position - 1].Redo();
		}
		public void Clear() {
			Steps.Clear();
			Position = 0;
		}

		/// <summary>
		/// Drops the steps that were undone and adds the new one.
		/// </summary>
		void Add(Step NewStep) {
			Steps.RemoveRange(Position, Steps.Count - Position);
			NewStep.When = DateTime.Now;
			Steps.Add(NewStep);
			Position = Steps.Count;
			LocalChange.Saved = false;
		}

		void RecordProperties(object Item, object[] Targets, string[] Properties) {
			if (Position == Steps.Count && Position > 0) {
				Step Last = Steps[Position - 1];
				if (Last.Properties != null && DateTime.Now - Last.When < MergeTime && SameObjects(Last.Targets, Targets) && String.Join("\n", Last.Properties) == String.Join("\n", Properties)) {
					Last.When = DateTime.Now;
					LocalChange.Saved = false;
					return;
				}
			}
			object[] Old = ReadValues(Targets, Properties);
			object[] New = null;
			Add(new Step {
				Targets = Targets,
				Properties = Properties,
				Undo = () => { New = ReadValues(Targets, Properties); WriteValues(Targets, Properties, Old); return Item; },
				Redo = () => { WriteValues(Targets, Properties, New); return Item; }
			});
		}

		static bool SameObjects(object[] List1, object[] List2) {
			if (List1.Length != List2.Length)
				return false;
			for (int i = 0; i < List1.Length; i++)
				if (!ReferenceEquals(List1[i], List2[i]))
					return false;
			return true;
		}

		static object[] ToTargets(object Item) {
			if (Item is Array) {
				Array Items = (Array)Item;
				object[] Result = new object[Items.Length];
				Items.CopyTo(Result, 0);
				return Result;
			}
			return new object[] { Item };
		}

		/// <summary>
		/// The values, target by target and property by property; values that can copy themselves
		/// (a drawing's data) are kept as copies so later edits in place do not reach them.
		/// </summary>
		static object[] ReadValues(object[] Targets, string[] Properties) {
			object[] Values = new object[Targets.Length * Properties.Length];
			for (int i = 0; i < Targets.Length; i++)
				for (int j = 0; j < Properties.Length; j++)
					Values[i * Properties.Length + j] = Snapshot(FindProperty(Targets[i].GetType(), Properties[j]).GetValue(Targets[i], null));
			return Values;
		}

		/// <summary>
		/// Sets the values kept; a drawing's data is put back into the objects it was copied from,
		/// which the other steps name.
		/// </summary>
		static void WriteValues(object[] Targets, string[] Properties, object[] Values) {
			for (int i = 0; i < Targets.Length; i++)
				for (int j = 0; j < Properties.Length; j++) {
					object Value = Values[i * Properties.Length + j];
					FindProperty(Targets[i].GetType(), Properties[j]).SetValue(Targets[i], Value is DrawingData ? ((DrawingData)Value).Restore() : Value, null);
					GlobalChange.ChangeValue(Targets[i], Properties[j]);
				}
		}

		static object Snapshot(object Value) {
			if (Value == null)
				return null;
			MethodInfo Duplicate = Value.GetType().GetMethod("Duplicate", Type.EmptyTypes);
			if (Duplicate != null && Value.GetType().IsAssignableFrom(Duplicate.ReturnType))
				return Duplicate.Invoke(Value, null);
			return Value;
		}

		/// <summary>
		/// The property of that name declared nearest to Type (a property hidden with new is not ambiguous).
		/// </summary>
		internal static PropertyInfo FindProperty(Type ItemType, string Name) {
			for (Type T = ItemType; T != null; T = T.BaseType) {
				PropertyInfo Property = T.GetProperty(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (Property != null)
					return Property;
			}
			throw new MissingMemberException(ItemType.Name, Name);
		}

		static object GetIndexed(object Item, int Index) {
			return Item.GetType().GetProperty("Item", new Type[] { typeof(int) }).GetValue(Item, new object[] { Index });
		}

		static int IndexOf(object Parent, object Item) {
			int Count = CountOf(Parent);
			for (int i = 0; i < Count; i++)
				if (ReferenceEquals(GetIndexed(Parent, i), Item))
					return i;
			return -1;
		}

		static int CountOf(object Parent) {
			return (int)Parent.GetType().GetProperty(Parent is Scene ? "LayerCount" : "Count").GetValue(Parent, null);
		}

		static void Remove(object Parent, object Item) {
			if (Parent is Scene)
				((Scene)Parent).RemoveLayer((Layer)Item);
			else if (Parent is Layer)
				((Layer)Parent).RemoveSprite((Sprite)Item);
			else if (Parent is Sprite)
				((Sprite)Parent).RemoveFrame((Frame)Item);
			else if (Parent is FrameScripts)
				((FrameScripts)Parent).Remove((ScriptFrame)Item);
			else {
				int Index = IndexOf(Parent, Item);
				if (Parent is DrawingData)
					((DrawingData)Parent).Remove(Index);
				else
					((DrawingLayer)Parent).Remove(Index);
			}
		}

		static void Insert(object Parent, int Index, object Item) {
			Index = Math.Max(0, Math.Min(Index, CountOf(Parent)));
			if (Parent is Scene)
				((Scene)Parent).AddLayer(Index, (Layer)Item);
			else if (Parent is Layer)
				((Layer)Parent).AddSprite(Index, (Sprite)Item);
			else if (Parent is Sprite) {
				((Sprite)Parent).AddFrame((Frame)Item);
				((Sprite)Parent).Sort();
			} else if (Parent is FrameScripts)
				((FrameScripts)Parent).Add((ScriptFrame)Item);
			else if (Parent is DrawingData)
				((DrawingData)Parent).Add(Index, (DrawingLayer)Item);
			else {
				// A drawing layer only adds at the end: the shapes after Index are taken off and put back.
				DrawingLayer Shapes = (DrawingLayer)Parent;
				List<IDrawingShape> After = new List<IDrawingShape>();
				while (Shapes.Count > Index) {
					After.Add(Shapes[Index]);
					Shapes.Remove(Index);
				}
				Shapes.Add((IDrawingShape)Item);
				foreach (IDrawingShape Shape in After)
					Shapes.Add(Shape);
			}
		}

		static object Rename(object Parent, string OldName, string NewName, bool Folder) {
			if (Parent is Library) {
				if (Folder)
					((Library)Parent).RenameFolder(OldName, NewName);
				else
					((Library)Parent).RenameItem(OldName, NewName);
				GlobalChange.ChangeItem("Library");
			} else
				((DrawingData)Parent).RenameItem(OldName, NewName);
			GlobalChange.ChangeValue(Parent, "Rename");
			return Parent;
		}
	}
}
