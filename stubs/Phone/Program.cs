using System;
using StandIns;

namespace StandIns.Phone
{
    public static class Program
    {
        /// <summary>The phone at the terminal: the screen after each command, and the person's commands.</summary>
        public static void Main()
        {
            Handset.Ask = question =>
            {
                Console.Write($"{question} > ");
                return Console.ReadLine();
            };
            var phone = Phone.Start(() => new MitaDex.App());
            do
            {
                Console.Write(phone.Render());
                Console.Write("> ");
            }
            while (Console.ReadLine() is string command && phone.Do(command));
        }
    }
}
