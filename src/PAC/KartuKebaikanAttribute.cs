/*
 * Empty property attribute that carries no data and marks serialized fields.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    public class KartuKebaikanAttribute : PropertyAttribute
    {

    }
}
