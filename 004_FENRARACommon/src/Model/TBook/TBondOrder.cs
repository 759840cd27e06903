/*
 * Five string properties holding a bond order's bargain, clear-speed, OCO and whole flags plus
 * free text.
 */
using System;

namespace FENRARA.Common.Model.TBook
{
    public class TBondOrder
    {
        public String BargainFlag { set; get; }
        public String ClearSpeed { set; get; }
        public String OcoFlag { set; get; }
        public String Text { set; get; }
        public String WholeFlag { set; get; }
    }
}
