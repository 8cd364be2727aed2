/*
 * Builds a URL by collecting name=value query pairs after a fixed base string; ToString joins the
 * base with the query.
 */
using System;
using System.Text;


namespace DradeZa
{
    public class UrlBuilder
    {
        private String p1;

        public UrlBuilder(String str)
        {
            p1 = str;
            sb = new StringBuilder();
        }

        private StringBuilder sb;
        /// <summary>
        /// The first pair gets "?" and later ones "&amp;", with no escaping. Base "/items" with
        /// Append("id",5) then Append("page",2) yields "/items?id=5&amp;page=2". It returns only
        /// the query builder, without the base.
        /// </summary>
        public StringBuilder Append(String name, Object value)
        {
            if (sb.Length != 0)
                sb.Append("&");
            else
                sb.Append("?");

            sb.Append(name);
            sb.Append("=");
            sb.Append(value.ToString());
            return sb;
        }

        public override String ToString()
        {
            return p1 + sb.ToString();
        }
    }
}
