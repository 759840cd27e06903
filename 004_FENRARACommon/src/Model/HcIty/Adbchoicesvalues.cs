using System;

namespace FENRARA.Common.Model.HcIty
{
    /**
	 * Adbchoicesvalues entity: one value of an Adbchoices choice, shown in its Choiceorder order.
	 */
    [Serializable]
    public class Adbchoicesvalues
    {
        public decimal AdbchoicesId { get; set; }

        public decimal Choiceorder { get; set; }

        public string Internalvalue { get; set; }

        public string Itemdisplayname { get; set; }

        public string Switchvalue { get; set; }
    }
}
