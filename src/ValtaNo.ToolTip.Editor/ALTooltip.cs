/*
 * Holds one tooltip's key, type, size and text with a GUID identity, and moves the content to and
 * from a tooltip XML element. Clone and Set carry the GUID along, but the XML methods never touch
 * it. Equality and hashing use the content fields, while sorting uses the key alone.
 */
using System;
using System.Xml;

namespace ValtaNo.TooltipEditor {
    class ALTooltip : IComparable {
        /// <summary>
        /// Assigned in the constructor and ignored by Equals.
        /// </summary>
        Guid _uin;
        string _key;
        string _type;
        int _width;
        int _height;
        string _text;

        public Guid UIN { get { return this._uin; } }

        public string Key {
            get { return this._key; }
            set { this._key = value; }
        }

        public string Type {
            get { return this._type; }
            set { this._type = value; }
        }

        public int Width {
            get { return this._width; }
            set { this._width = value; }
        }

        public int Height {
            get { return this._height; }
            set { this._height = value; }
        }

        public string Text {
            get { return this._text; }
            set { this._text = value; }
        }

        public ALTooltip()
            : base() {

            // A new tooltip gets a fresh GUID, type PopUp, a size of 200 by 150 and empty text.
            this._uin = Guid.NewGuid();
            this._key = "New ALTooltip";
            this._type = "PopUp";
            this._width = 200;
            this._height = 150;
            this._text = string.Empty;
        }

        /// <summary>
        /// The child order here must match the order in which ReadXML reads them. The writer is
        /// passed by ref but never replaced.
        /// </summary>
        public void WriteXML(ref XmlTextWriter xw) {
            xw.WriteStartElement("tooltip");
            xw.WriteElementString("key", this._key);
            xw.WriteElementString("type", this._type);
            xw.WriteElementString("width", this._width.ToString());
            xw.WriteElementString("height", this._height.ToString());
            xw.WriteElementString("text", this._text);
            xw.WriteEndElement();
        }

        /// <summary>
        /// ReadElementString throws if a child is missing or out of order, and Convert.ToInt32
        /// throws on an empty or non-numeric width or height. The GUID keeps its current value.
        /// </summary>
        public void ReadXML(ref XmlTextReader xr) {
            xr.ReadStartElement("tooltip");
            this._key = xr.ReadElementString("key");
            this._type = xr.ReadElementString("type");
            this._width = Convert.ToInt32(xr.ReadElementString("width"));
            this._height = Convert.ToInt32(xr.ReadElementString("height"));
            this._text = xr.ReadElementString("text");
            xr.ReadEndElement();
        }

        public ALTooltip Clone() {
            // The constructor's new GUID is overwritten, so the clone keeps this tooltip's
            // identity.
            ALTooltip tt = new ALTooltip();
            tt._uin = this._uin;
            tt._key = this._key;
            tt._type = this._type;
            tt._height = this._height;
            tt._width = this._width;
            tt._text = this._text;
            return tt;
        }

        /// <summary>
        /// Takes tt's GUID too, so this object adopts tt's identity as well as its content.
        /// </summary>
        public void Set(ALTooltip tt) {
            this._uin = tt._uin;
            this._key = tt._key;
            this._type = tt._type;
            this._height = tt._height;
            this._width = tt._width;
            this._text = tt._text;
        }

        public override string ToString() {
            return this._key;
        }

        public override bool Equals(object obj) {
            // Tooltips with different GUIDs but identical content count as equal.
            if (obj != null && obj is ALTooltip) {
                ALTooltip t = (ALTooltip)obj;
                return t._key == this._key && t._type == this._type && t._height == this._height
                        && t._width == this._width && t._text == this._text;
            }
            else
                return false;
        }

        public override int GetHashCode() {
            // From the same fields as Equals, so equal tooltips hash alike.
            return (this._key + "\n" + this._type + "\n" + this._width + "\n" + this._height + "\n" + this._text).GetHashCode();
        }

        #region IComparable Members

        /// <summary>
        /// Orders by key only, so tooltips that share a key compare as 0 even when Equals says they
        /// differ. A null or non-ALTooltip argument throws.
        /// </summary>
        public int CompareTo(object obj) {
            if (obj != null && obj is ALTooltip) {
                return this._key.CompareTo(((ALTooltip)obj)._key);
            }
            else
                throw new ArgumentException();
        }

        #endregion
    }
}
