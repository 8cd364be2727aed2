/*
 * Request message of the Old protocol, which Client.Send(Request) turns into a string with
 * Converter.Serialize. Each constructor sets Method and, depending on the overload, Code or Login
 * and Password. Every other field keeps its default, so the arrays stay null.
 */
namespace DradeZa.Old
{
    public class Request
    {
        public string Code;
        public int Count;
        public string ID;
        public string Login;
        public Operation Method;
        public Offering[] Offerings;
        public string Password;
        public double Quantity;
        public Slot[] Slots;
        public Task[] Tasks;

        public Request()
        {
        }

        public Request(Operation action, string code)
        {
            this.Method = action;
            this.Code = code;
        }

        public Request(Operation action)
        {
            this.Method = action;
        }

        public Request(Operation action, string login, string password)
        {
            this.Method = action;
            this.Login = login;
            this.Password = password;
        }
    }
}
