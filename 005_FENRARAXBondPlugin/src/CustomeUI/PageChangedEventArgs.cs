/*
 * Event data carrying one page number; Page starts at 1, but the constructor always replaces it
 * with its argument.
 */
using System;

namespace FENRARA.XBond.Plugin.CustomeUI
{
    public class PageChangedEventArgs : EventArgs
    {
        public int Page
        {
            get { return this._Page; } 
        }
        private int _Page = 1;

        public PageChangedEventArgs(int page)
        {
            this._Page = page;
        }
    }
}
