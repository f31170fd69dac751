using System.Reflection;

// The file version is the host version the agent reports to the server (VersionValidator reads it
// from this exe).
[assembly: AssemblyTitle("IXVEVO.ALM.Lab.Agent.RemoteService")]
[assembly: AssemblyProduct("ALM Lab Service")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
