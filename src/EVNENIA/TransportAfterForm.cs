/*
 * Declares an empty class with no members or behavior.
 */
using DataModel;
using Junction;
using CMN;


namespace EVNENIA
{
    public class TransportAfterForm 
    {

    }
}
