using System.Runtime.InteropServices;
using LoggerEngine;
using SelreBex;

// The console ADMA data logger: runs the engine with its configuration until Ctrl+C or SIGTERM.
var engine = new MainOperations(ApplicationType.ADMADataLoggerCLI, typeof(Program).Assembly.GetName().Version);

var stop = new ManualResetEventSlim();
using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, context => { context.Cancel = true; stop.Set(); });
using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); });
stop.Wait();

if (engine.DAQOperations.RecorderOperations.Recording)
{
    engine.DAQOperations.RecorderOperations.StopRecording();
    // the recorder closes each file on its timer, once the data up to the stop time has come in
    Thread.Sleep(1000);
}
engine.Dispose();
