/*
 * Reply message of the Old protocol. Only the parameterless constructor fills every field, with
 * empty strings and arrays, Method set to Settings and Result set to ERROR. The other two set just
 * Method, Result and optionally Message, leaving ID, the arrays, and Message where not given,
 * null.
 */
namespace DradeZa.Old
{
    public class Response
    {
        public string ID;
        public string Message;
        public Operation Method;
        public Offering[] Offerings;
        public double Quantity;
        public RESULT Result;
        public Slot[] Slots;
        public Task[] Tasks;

        public Response()
        {
            this.ID = "";
            this.Message = "";
            this.Method = Operation.Settings;
            this.Offerings = new Offering[0];
            this.Quantity = 0.0;
            this.Result = RESULT.ERROR;
            this.Slots = new Slot[0];
            this.Tasks = new Task[0];
        }

        public Response(Operation action, RESULT result)
        {
            this.Method = action;
            this.Result = result;
        }

        public Response(Operation action, RESULT result, string message)
        {
            this.Method = action;
            this.Message = message;
            this.Result = result;
        }
    }
}
