using System;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// general AUT Environment consts
    /// </summary>
    public static class AUTEnvironmentConsts
    {
        /// <summary>
        /// environment
        /// </summary>
        public const String Enviroment = "Enviroment";

        /// <summary>
        /// environment configuration
        /// </summary>
        public const String EnviromentConfiguration = "EnviromentConfiguration";    

    }
}
