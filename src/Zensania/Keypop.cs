/*
 * Attaches one shared context menu to registered text boxes, so opening the menu shows a frmKeyPad
 * dialog preloaded with that box's text, caption, length limit and masking. Add records each box
 * in a list. The menu's Popup handler finds the entry whose control opened the menu and copies the
 * dialog's text back only when the dialog returns OK.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Zensania
{
    public class Keypop
    {
        public enum EntryType
        {
            NORMAL = 0,
            POSTAL = 1
        }

        /// <summary>
        /// One registration: the target control, the dialog caption, whether input is masked, and
        /// the maximum entry length taken from the box's MaxLength at Add time.
        /// </summary>
        public struct KeyPopup
        {
            public Control ctrl;
            public string text;
            public bool passFlag;
            public int entryLen;
            public EntryType entryType;

            public KeyPopup(Control ctrl, string text,bool pass,int len)
            {
                passFlag = pass;
                this.ctrl = ctrl;
                this.text = text;
                this.entryLen = len;
                this.entryType = EntryType.NORMAL;
            }
        }

        ContextMenu contextMenu;

        ArrayList ctrls = new ArrayList();

        public Keypop()
        {
            contextMenu = new ContextMenu();
            contextMenu.Popup += new EventHandler(contextMenu_Popup);
        }

        /// <summary>
        /// MaxLength is read here, so later changes to the box's MaxLength do not reach the dialog.
        /// </summary>
        public void Add(TextBox ctrl, string text,bool pass)
        {
            ctrl.ContextMenu = contextMenu;
            ctrls.Add(new KeyPopup(ctrl, text,pass,ctrl.MaxLength));
        }

        public void Add(TextBox ctrl, string text)
        {
            ctrl.ContextMenu = contextMenu;
            ctrls.Add(new KeyPopup(ctrl, text,false,ctrl.MaxLength));
        }

        void contextMenu_Popup(object sender, EventArgs e)
        {
            frmKeyPad dlg = new frmKeyPad();
            Control ctrl = null;
            foreach (KeyPopup keypop in ctrls)
            {
                if (contextMenu.SourceControl == keypop.ctrl)
                {
                    dlg.Text = keypop.text;
                    ctrl = keypop.ctrl;
                    dlg.txtEntry.Text = keypop.ctrl.Text;
                    dlg.txtEntry.MaxLength = keypop.entryLen;
                    dlg.entryType = EntryType.NORMAL;
                    // A string Tag such as "1" is parsed as an integer and cast to EntryType,
                    // giving POSTAL. A Tag of any other type leaves the NORMAL set just above.
                    if (keypop.ctrl.Tag != null)
                    {
                        if (keypop.ctrl.Tag.GetType() == typeof(string))
                        {
                            dlg.entryType = (EntryType)Convert.ToInt32(keypop.ctrl.Tag);
                        }
                    }
                    if (keypop.passFlag)
                    {
                        dlg.txtEntry.PasswordChar = '*';
                    }
                    break;
                }
            }
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ctrl.Text = dlg.txtEntry.Text;
            }
            dlg.Dispose();
            ctrl.Focus();
        }
    }
}
