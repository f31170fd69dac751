[assembly: System.Reflection.AssemblyVersion("9.0.0.0")]
[assembly: System.Reflection.AssemblyConfiguration("Debug build")]
[assembly: System.Reflection.AssemblyInformationalVersionAttribute("9.0.0.0")]
