/*
 * Defines three internal exception types with only parameterless constructors, so none carries a
 * custom message or data and each is told apart by its type alone.
 */
using System;

namespace D360V4.Service.ApplicationEntity.DIMSE
{

    internal class DIMSEProtocolViolationException : Exception
    {
        public DIMSEProtocolViolationException() 
        {
        }
    }
    
    internal class DIMSESynchronicityViolationException : Exception
    {
        public DIMSESynchronicityViolationException() 
        {
        }
    }

    internal class DIMSERoleViolationException : Exception
    {
        public DIMSERoleViolationException() 
        {
        }
    }

}
