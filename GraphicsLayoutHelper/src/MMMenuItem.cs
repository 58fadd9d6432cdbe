/*
 * A menu item that can carry an arbitrary object alongside its caption.
 */
using LANVOTRA.Business.Enum;
using LANVOTRA.Business.Model;
using System;
using System.Windows.Forms;
using Business.BusinessModel.Repository;
using Business.BusinessModel.Model;
using Business.BusinessModel;

namespace GraphicsLayoutHelper
{
    public class MMMenuItem : MenuItem
    {
        public MMMenuItem(string name)
            : base(name)
        {

        }

        /// <summary>
        /// Whatever object the item's handler needs; null until assigned.
        /// </summary>
        public Object AttachItem { get; set; }
    }
}
