/*
 * Starts the server, then blocks the main thread until Ctrl+C or process exit, so the thread-pool
 * work and event-driven channel keep running.
 */
using MessageChannel;
using SpeechEngine.Commom;
using SpeechEngine.Model;
using System;
using System.Threading;

namespace SpeechEngine
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Console.WriteLine("WordMomo SpeechEngine!");

            MainServer mainService = new MainServer();
            mainService.Start();
            ManualResetEvent exitEvent = new ManualResetEvent(false);

            // Either event releases the wait and lets Main return.
            Console.CancelKeyPress += delegate { exitEvent.Set(); };
            AppDomain.CurrentDomain.ProcessExit += delegate { exitEvent.Set(); };

            exitEvent.WaitOne();
        }
    }
}
