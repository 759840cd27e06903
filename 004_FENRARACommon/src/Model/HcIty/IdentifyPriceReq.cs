/*
 * Carries one free-text string as a request object, without validation.
 */
namespace FENRARA.Common.Model.HcIty
{
    public class IdentifyPriceReq
    {
        string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

    }
}
