/*
 * Wraps a picture item, exposing the image it shows and its data binding through the typed object
 * behind the item.
 */
using System.Runtime.CompilerServices;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a picture; Picture is the image file shown.
    /// </summary>
    public class B1PictureBox : B1Item
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1PictureBox(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.PictureBox InnerPictureBox
        {
            // Unlike the option button and label wrappers, this casts the item's specific object
            // again on each access instead of caching it.
            get { return (SAPbouiCOM.PictureBox)InnerItem.Specific; }
        }

        public string Picture { get { return InnerPictureBox.Picture; } set { InnerPictureBox.Picture = value; } }

        public SAPbouiCOM.DataBind DataBind { get { return InnerPictureBox.DataBind; } }
    }
}
