/*
 * A select control that renders EnumItems as options and keeps the chosen Id in view state. On
 * postback LoadPostData stores the posted Id as Value and drops any Text that was set, so Text
 * then follows the matching item's name.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.Domains;

namespace Ufida.T.EAP.WebControls
{
    /// <summary>
    /// A drop-down of EnumItems; the chosen Id is its Value and survives a postback.
    /// </summary>
    public class RefComboBox : WebControl, IPostBackDataHandler
    {
        public RefComboBox() : base(HtmlTextWriterTag.Select)
        {
        }

        /// <summary>
        /// This list is not kept in view state. A page must set it again on each request, or no
        /// options render and Text finds no item.
        /// </summary>
        public List<EnumItem> EnumItems { get; set; }

        public string Value
        {
            get { return (string)ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        /// <summary>
        /// The chosen item's name, unless one was set.
        /// </summary>
        public string Text
        {
            get
            {
                EnumItem item = EnumItems == null ? null : EnumItems.Find(e => e.Id == Value);
                // A Text set in view state takes priority. With no list or no matching Id, the
                // result is an empty string, not null.
                return (string)ViewState["Text"] ?? (item == null ? string.Empty : item.Name);
            }
            set { ViewState["Text"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The name attribute makes the browser post the chosen value under UniqueID, the key
            // LoadPostData reads.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (EnumItem item in EnumItems ?? new List<EnumItem>())
            {
                writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(item.Id) + "\"" + (item.Id == Value ? " selected=\"selected\"" : "") + ">"
                    + HttpUtility.HtmlEncode(item.Name) + "</option>");
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string value = postCollection[postDataKey];
            // The value counts as changed when the posted Id differs from the one held in view
            // state.
            bool changed = value != Value;
            Value = value;
            // Clearing Text lets it follow the newly chosen item.
            ViewState["Text"] = null;
            return changed;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }

    public class DropDownComboList : Control
    {
    }

    public class Calculator : Control
    {
    }
}
