using System;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>getemail &lt;server&gt; &lt;port&gt; &lt;protocol&gt; &lt;user&gt; &lt;password&gt; &lt;regex&gt;
        /// [ssl fromEmail subjectContains emailCount fromWhere deletedEmail]: prints GetMails' result.</summary>
        static int GetEmail(string[] args)
        {
            Console.WriteLine(new GetEmail.GetEmail().GetMails(args[3], args[4], args[0], args[2], args[1], Arg(args, 6) ?? "no",
                Arg(args, 7) ?? "", Arg(args, 8) ?? "", args[5], Arg(args, 9) ?? "0", Arg(args, 10) ?? "", Arg(args, 11) ?? "0"));
            return 0;
        }
    }
}
