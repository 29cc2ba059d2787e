/*
 * Holds one static method that only names one type from each of three other assemblies.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    public class Dummy
    {
        public static void TickReferencedAssemblies()
        {
            // Taldaro.Logger.dll
            if (typeof(Taldaro.Logger.Core.Logger) == null)
            {
                // typeof never yields null, so none of these throws can run; the method's only
                // effect is to reference those types and so their assemblies.
                throw new Exception();
            }

            // Taldaro.SDK.Core.dll
            if (typeof(Taldaro.SDK.Core.Fattura_PA.Documento) == null)
            {
                throw new Exception();
            }

            // Taldaro.Licence.Core.dll
            {
                if (typeof(Taldaro.Licence.Core.LicenceException) == null)
                {
                    throw new Exception();
                }
            }
        }
    }
}
