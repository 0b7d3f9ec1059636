// Stand-in for the CAD host's drawing database: layers, the current layer, viewports, entities,
// layer filters and groups, layouts, and the object events that its own changes raise. Plain,
// with only the members that the layer manager calls, and the methods that play the host's part
// by raising its events (Unappend, Reappend, the CurrentLayout setter).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId
    {
        private readonly long handle_;

        internal ObjectId(long handle)
        {
            handle_ = handle;
        }

        public static ObjectId Null { get { return new ObjectId(); } }
        public bool IsNull { get { return handle_ == 0; } }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.handle_ == b.handle_; }
        public static bool operator !=(ObjectId a, ObjectId b) { return a.handle_ != b.handle_; }
        public override bool Equals(object obj) { return obj is ObjectId && ((ObjectId)obj).handle_ == handle_; }
        public override int GetHashCode() { return handle_.GetHashCode(); }
    }

    public abstract class DBObject
    {
        public ObjectId ObjectId { get; internal set; }
        public Database Database { get; internal set; }

        /// <summary>
        /// Tells the database that holds this object of a change to it.
        /// </summary>
        protected void Modified()
        {
            if (Database != null)
                Database.OnModified(this);
        }
    }

    public class LayerTableRecord : DBObject
    {
        private string name_;
        private bool bOff_;
        private bool bFrozen_;
        private bool bLocked_;

        /// <summary>
        /// A name that is empty, holds a character that names can't hold, or is taken is refused.
        /// </summary>
        public string Name
        {
            get { return name_; }
            set
            {
                if (Database != null)
                    Database.CheckLayerName(value, this);
                name_ = value;
                Modified();
            }
        }

        public bool IsOff { get { return bOff_; } set { bOff_ = value; Modified(); } }
        public bool IsFrozen { get { return bFrozen_; } set { bFrozen_ = value; Modified(); } }
        public bool IsLocked { get { return bLocked_; } set { bLocked_ = value; Modified(); } }

        /// <summary>
        /// Frozen in the viewports created from now on.
        /// </summary>
        public bool ViewportVisibilityDefault { get; set; }

        /// <summary>
        /// Set by Database.GenerateUsageData.
        /// </summary>
        public bool IsUsed { get; internal set; }
    }

    public class Entity : DBObject
    {
        /// <summary>
        /// The entity's layer, by id, so that it keeps its layer through a rename.
        /// </summary>
        public ObjectId LayerId { get; set; }
    }

    public class Viewport : Entity
    {
        private readonly HashSet<ObjectId> frozenLayers_ = new HashSet<ObjectId>();

        public void FreezeLayersInViewport(IEnumerable<ObjectId> layerIds)
        {
            frozenLayers_.UnionWith(layerIds);
            Modified();
        }

        public bool IsLayerFrozenInViewport(ObjectId layerId)
        {
            return frozenLayers_.Contains(layerId);
        }
    }

    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }

    public struct TypedValue
    {
        public TypedValue(short typeCode, object value)
            : this()
        {
            TypeCode = typeCode;
            Value = value;
        }

        public short TypeCode { get; private set; }
        public object Value { get; private set; }
    }

    public sealed class ResultBuffer : IDisposable
    {
        private readonly TypedValue[] values_;

        public ResultBuffer(params TypedValue[] values)
        {
            values_ = values;
        }

        public TypedValue[] AsArray()
        {
            return (TypedValue[])values_.Clone();
        }

        public void Dispose()
        {
        }
    }

    #region Layer filters

    /// <summary>
    /// A layer filter keeps the layers whose names match its wildcard; its changes are told to the
    /// object events as an Xrecord of its data.
    /// </summary>
    public class LayerFilter
    {
        private readonly List<LayerFilter> nestedFilters_ = new List<LayerFilter>();
        private string name_;

        public LayerFilter(string name, string nameExpression)
        {
            name_ = name;
            NameExpression = nameExpression;
        }

        public string Name
        {
            get { return name_; }
            set
            {
                name_ = value;
                if (Database != null)
                    Database.OnModified(this);
            }
        }

        public string NameExpression { get; private set; }
        public LayerFilter Parent { get; private set; }
        public IList<LayerFilter> NestedFilters { get { return nestedFilters_.AsReadOnly(); } }
        internal Database Database { get; set; }

        public virtual bool Filter(LayerTableRecord layer)
        {
            return Utils.WcMatch(layer.Name, NameExpression);
        }

        internal virtual TypedValue[] ToTypedValues()
        {
            return new TypedValue[] { new TypedValue(290, false), new TypedValue(1, "AcLyLayerFilter"),
                                      new TypedValue(1, Name), new TypedValue(1, NameExpression) };
        }

        internal void Add(LayerFilter filter)
        {
            filter.Parent = this;
            nestedFilters_.Add(filter);
        }

        internal void Remove(LayerFilter filter)
        {
            nestedFilters_.Remove(filter);
            filter.Parent = null;
        }
    }

    /// <summary>
    /// A layer group keeps the layers that were put in it.
    /// </summary>
    public class LayerGroup : LayerFilter
    {
        private readonly List<ObjectId> layerIds_ = new List<ObjectId>();

        public LayerGroup(string name)
            : base(name, "*")
        {
        }

        public IList<ObjectId> LayerIds { get { return layerIds_; } }

        public override bool Filter(LayerTableRecord layer)
        {
            return layerIds_.Contains(layer.ObjectId);
        }

        internal override TypedValue[] ToTypedValues()
        {
            return new TypedValue[] { new TypedValue(1, "AcLyLayerGroup"), new TypedValue(1, Name) };
        }
    }

    public class LayerFilterTree
    {
        internal LayerFilterTree(LayerFilter root)
        {
            Root = root;
            Current = root;
        }

        /// <summary>
        /// "All": every layer; the drawing's filters and groups nest under it.
        /// </summary>
        public LayerFilter Root { get; private set; }
        public LayerFilter Current { get; set; }
    }

    #endregion

    public static class Utils
    {
        /// <summary>
        /// Matches a name against a wildcard: '*' any run of characters, '?' one character, '#' a
        /// digit, '@' a letter; a comma separates alternatives. Case is ignored.
        /// </summary>
        public static bool WcMatch(string name, string pattern)
        {
            string regex = Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".").Replace(@"\#", "[0-9]")
                                                .Replace("@", "[A-Za-z]").Replace(",", "|");
            return Regex.IsMatch(name, "^(?:" + regex + ")$", RegexOptions.IgnoreCase);
        }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject obj)
        {
            DBObject = obj;
        }

        public DBObject DBObject { get; private set; }
    }

    public class ObjectErasedEventArgs : ObjectEventArgs
    {
        public ObjectErasedEventArgs(DBObject obj, bool bErased)
            : base(obj)
        {
            Erased = bErased;
        }

        public bool Erased { get; private set; }
    }

    public class Database
    {
        #region Private Fields
        private const string InvalidNameCharacters = "<>/\\\":;?*|,=`";
        private readonly List<LayerTableRecord> layers_ = new List<LayerTableRecord>();
        private readonly List<Entity> entities_ = new List<Entity>();
        private long nextHandle_ = 1;
        private ObjectId clayer_;
        #endregion

        /// <summary>
        /// A new drawing holds layer "0", current, and the filter "All".
        /// </summary>
        public Database()
        {
            LayerTableRecord layer0 = new LayerTableRecord { Name = "0" };
            AddLayer(layer0);
            clayer_ = layer0.ObjectId;
            LayerFilter all = new LayerFilter("All", "*");
            all.Database = this;
            LayerFilters = new LayerFilterTree(all);
        }

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectEventHandler ObjectReappended;
        public event ObjectEventHandler ObjectUnappended;
        public event ObjectErasedEventHandler ObjectErased;

        public IList<LayerTableRecord> Layers { get { return layers_.AsReadOnly(); } }
        public IList<Entity> Entities { get { return entities_.AsReadOnly(); } }
        public LayerFilterTree LayerFilters { get; private set; }

        /// <summary>
        /// The current layer; a change is told as the CLAYER system variable.
        /// </summary>
        public ObjectId Clayer
        {
            get { return clayer_; }
            set
            {
                bool bChanged = clayer_ != value;
                clayer_ = value;
                Application.OnSystemVariableChanged("CLAYER", bChanged);
            }
        }

        public ObjectId AddLayer(LayerTableRecord layer)
        {
            CheckLayerName(layer.Name, layer);
            Append(layer);
            layers_.Add(layer);
            Raise(ObjectAppended, layer);
            return layer.ObjectId;
        }

        /// <summary>
        /// A viewport is appended with the layers frozen in it that are frozen in new viewports.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            Viewport vp = entity as Viewport;
            if (vp != null)
                vp.FreezeLayersInViewport(layers_.FindAll(l => l.ViewportVisibilityDefault).ConvertAll(l => l.ObjectId));
            Append(entity);
            entities_.Add(entity);
            Raise(ObjectAppended, entity);
            return entity.ObjectId;
        }

        /// <summary>
        /// Erases a layer or an entity.
        /// </summary>
        public void Erase(DBObject obj)
        {
            Remove(obj);
            if (ObjectErased != null)
                ObjectErased(this, new ObjectErasedEventArgs(obj, true));
        }

        /// <summary>
        /// Takes back the append of a layer or an entity, as an undo does.
        /// </summary>
        public void Unappend(DBObject obj)
        {
            Remove(obj);
            Raise(ObjectUnappended, obj);
        }

        /// <summary>
        /// Puts back an erased or unappended layer or entity.
        /// </summary>
        public void Reappend(DBObject obj)
        {
            obj.Database = this;
            if (obj is LayerTableRecord)
                layers_.Add((LayerTableRecord)obj);
            else
                entities_.Add((Entity)obj);
            Raise(ObjectReappended, obj);
        }

        /// <summary>
        /// Marks the layers that an entity is on, or that is current, as used.
        /// </summary>
        public void GenerateUsageData()
        {
            foreach (LayerTableRecord layer in layers_)
                layer.IsUsed = layer.ObjectId == clayer_ || entities_.Exists(e => e.LayerId == layer.ObjectId);
        }

        public void AddLayerFilter(LayerFilter parent, LayerFilter filter)
        {
            filter.Database = this;
            parent.Add(filter);
            RaiseFilter(ObjectAppended, filter);
        }

        public void EraseLayerFilter(LayerFilter filter)
        {
            filter.Parent.Remove(filter);
            if (LayerFilters.Current == filter)
                LayerFilters.Current = LayerFilters.Root;
            Xrecord xrec = ToXrecord(filter);
            filter.Database = null;
            if (ObjectErased != null)
                ObjectErased(this, new ObjectErasedEventArgs(xrec, true));
        }

        internal void CheckLayerName(string name, LayerTableRecord layer)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(InvalidNameCharacters.ToCharArray()) >= 0)
                throw new Runtime.Exception("eInvalidInput");
            if (layers_.Exists(l => l != layer && string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new Runtime.Exception("eDuplicateRecordName");
        }

        internal void OnModified(DBObject obj)
        {
            Raise(ObjectModified, obj);
        }

        internal void OnModified(LayerFilter filter)
        {
            RaiseFilter(ObjectModified, filter);
        }

        private void Raise(ObjectEventHandler handler, DBObject obj)
        {
            if (handler != null)
                handler(this, new ObjectEventArgs(obj));
        }

        private void RaiseFilter(ObjectEventHandler handler, LayerFilter filter)
        {
            Raise(handler, ToXrecord(filter));
        }

        private Xrecord ToXrecord(LayerFilter filter)
        {
            return new Xrecord { Data = new ResultBuffer(filter.ToTypedValues()), Database = this };
        }

        private void Remove(DBObject obj)
        {
            layers_.Remove(obj as LayerTableRecord);
            entities_.Remove(obj as Entity);
        }

        private void Append(DBObject obj)
        {
            obj.Database = this;
            obj.ObjectId = new ObjectId(nextHandle_++);
        }
    }

    #region Layouts

    public class LayoutManager
    {
        private static readonly LayoutManager current_ = new LayoutManager();
        private string currentLayout_ = "Model";

        public static LayoutManager Current { get { return current_; } }

        public event LayoutEventHandler LayoutSwitched;

        /// <summary>
        /// Switching to "Model" sets TILEMODE to 1, to any paper layout 0.
        /// </summary>
        public string CurrentLayout
        {
            get { return currentLayout_; }
            set
            {
                currentLayout_ = value;
                Application.SetSystemVariable("TILEMODE", (short)(value == "Model" ? 1 : 0));
                if (LayoutSwitched != null)
                    LayoutSwitched(this, new LayoutEventArgs(value));
            }
        }
    }

    #endregion
}

namespace Autodesk.AutoCAD
{
    /// <summary>
    /// A layout switch, by the new layout's name. This and its handler live here, beside the host's
    /// namespaces rather than in one of them, since the layer manager imports Windows Forms' types
    /// of the same names too.
    /// </summary>
    public class LayoutEventArgs : System.EventArgs
    {
        public LayoutEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public delegate void LayoutEventHandler(object sender, LayoutEventArgs e);
}
