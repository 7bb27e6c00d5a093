/*
 * Declares an empty class with no members or behavior.
 */
using DataModel;
using Junction;
using CMN;
using System.Windows;

namespace EVNENIA
{
    public class TransportBeforeForm 
    {
    }
}
