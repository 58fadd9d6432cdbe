/*
 * A method attribute carrying a subscription type. GetSubscription returns it cast to Enum, which
 * throws InvalidCastException if the stored value is not an Enum.
 */
using System;

namespace GraphicsLayoutHelper
{
    [AttributeUsage(AttributeTargets.Method)]
    public class Subscribe : Attribute
    {
        protected object m_Type { get; set; }


        public Subscribe(object type)
        {
            m_Type = type;
        }



        public Enum GetSubscription()
        {
            return (Enum)m_Type;
        }


    }

}
