/*
 * Bond record with every attribute held as a string: identifiers, settlement type, enable flag,
 * audit data such as operator, times and IP, and action, netqty and inf1.
 */
namespace FENRARA.Common.Model.TBook
{
    public class Bond
    {
        public string closeby;
        public string createtime;
        public string enable;
        public string ip;
        public string remark;
        public string securityid;
        public string settltype;
        public string symbol;
        public string terminal;
        public string updatetime;
        public string username;
        public string venues;
        public string venuetypegw;

        public string action;
        public string netqty;
        public string inf1;
    }
}
