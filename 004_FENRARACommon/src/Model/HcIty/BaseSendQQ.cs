/*
 * Holds Qq, QqType and Message as plain string properties, all null until assigned; the class
 * itself sends nothing.
 */
namespace FENRARA.Common.Model.HcIty
{
    public class BaseSendQQ
    {
        private string message;
        private string qq;

        private string qqType;

        public string Qq
        {
            get { return qq; }
            set { qq = value; }
        }

        public string QqType
        {
            get { return qqType; }
            set { qqType = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
