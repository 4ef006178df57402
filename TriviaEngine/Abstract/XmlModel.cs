using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace TriviaEngine.Abstract
{
    /// <summary>
    /// A model kept in one XElement. Values are read from and written to that element by the
    /// caller's property name; child models work on their own elements inside it, so their changes
    /// land in this model's document.
    /// </summary>
    public abstract class XmlModel : ModelBase
    {
        public static readonly XDeclaration _XDocumentHeader = new XDeclaration("1.0", "utf-8", "yes");

        private readonly XElement _xeSource;

        #region Constructors
        protected XmlModel()
        {
            _xeSource = NewSource();
            ReadSource?.Invoke();
        }

        protected XmlModel(XElement source)
        {
            _xeSource = source;
            ReadSource?.Invoke();
        }
        #endregion

        #region Abstract/Virtual Members
        protected abstract XDocument Default { get; }

        public virtual Action ReadSource => null;

        public virtual Action WriteSource => null;

        /// <summary>
        /// The element a model made with the plain constructor works on.
        /// </summary>
        protected virtual XElement NewSource()
        {
            return new XElement(Default.Root);
        }
        #endregion

        public XElement Source => _xeSource;

        public static XmlReader CreateXmlReader(Stream stream)
        {
            return XmlReader.Create(stream, new XmlReaderSettings { IgnoreWhitespace = true, CloseInput = true });
        }

        #region Values
        protected T getFromRootAttribute<T>([CallerMemberName] string name = null)
        {
            return _decode<T>(Source.Attribute(name)?.Value);
        }

        protected void setToRootAttribute<T>(T value, [CallerMemberName] string name = null)
        {
            setToRootAttribute(name, (object)value);
        }

        protected void setToRootAttribute(string name, object value)
        {
            Source.SetAttributeValue(name, _encode(value));
            _onValueSet(name);
        }

        protected T getFromElement<T>([CallerMemberName] string name = null)
        {
            return _decode<T>(Source.Element(name)?.Value);
        }

        protected void setToElement(object value, [CallerMemberName] string name = null)
        {
            Source.SetElementValue(name, _encode(value));
            _onValueSet(name);
        }

        protected void setToElement<T>(string name, T value)
        {
            setToElement((object)value, name);
        }

        private void _onValueSet(string name)
        {
            OnPropertyChanged(name);
            OnChanged();
        }

        private static string _encode(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case bool B: return B ? bool.TrueString : bool.FalseString;
                case int I: return I.ToBase64String();
                case TimeSpan TS: return TS.Ticks.ToBase64String();
                case DirectoryInfo DI: return DI.FullName;
                default: return value.ToString();
            }
        }

        private static T _decode<T>(string text)
        {
            Type type = typeof(T);
            if (text == null) return default(T);
            if (type == typeof(bool)) return (T)(object)bool.Parse(text);
            if (type == typeof(int)) return (T)(object)BitConverter.ToInt32(Convert.FromBase64String(text), 0);
            if (type == typeof(TimeSpan)) return (T)(object)TimeSpan.FromTicks(BitConverter.ToInt64(Convert.FromBase64String(text), 0));
            if (type.IsEnum) return (T)Enum.Parse(type, text);
            if (type == typeof(DirectoryInfo)) return (T)(object)(text.Length == 0 ? null : new DirectoryInfo(text));
            return (T)(object)text;
        }
        #endregion

        #region Child Models
        protected T getModelFromElement<T>(string name) where T : XmlModel
        {
            XElement element = Source.Element(name);
            return element == null ? null : _newModel<T>(element);
        }

        protected IEnumerable<T> getModelCollectionFromElement<T>(string name) where T : XmlModel
        {
            return (Source.Element(name)?.Elements() ?? Enumerable.Empty<XElement>()).Select(_newModel<T>).ToList();
        }

        /// <summary>
        /// A model whose element already stands here is only told to write itself. Any other is
        /// written as a copy of its element under this name; no model removes the element.
        /// </summary>
        protected void setModelToElement<T>(string name, T model) where T : XmlModel
        {
            XElement existing = Source.Element(name);
            if (model == null)
            {
                existing?.Remove();
                return;
            }
            model.WriteSource?.Invoke();
            if (existing == model.Source) return;

            XElement element = model.Source.Parent == null && model.Source.Name == name ? model.Source : new XElement(model.Source) { Name = name };
            if (existing == null) Source.Add(element);
            else existing.ReplaceWith(element);
        }

        /// <summary>
        /// Elements that belong to no other parent are kept in place, so their models keep working
        /// on this document; elements of another document are copied in.
        /// </summary>
        protected void setModelCollectionToElement<T>(string name, IEnumerable<T> models) where T : XmlModel
        {
            XElement container = Source.Element(name);
            if (container == null) Source.Add(container = new XElement(name));
            container.ReplaceNodes(models.Select(M =>
            {
                M.WriteSource?.Invoke();
                return M.Source;
            }).ToList());
        }

        private T _newModel<T>(XElement element) where T : XmlModel
        {
            T model = (T)Activator.CreateInstance(typeof(T), element);
            model.Changed += _changedEventHandler;
            return model;
        }
        #endregion
    }
}
