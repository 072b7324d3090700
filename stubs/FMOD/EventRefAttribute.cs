// Stand-in for FMODUnity's EventRef attribute: marks a string field holding an event path.
using System;

namespace FMODUnity
{
    public class EventRefAttribute : Attribute
    {
    }
}
