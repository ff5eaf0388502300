namespace SoulEngine.Tools
{
    /// <summary>
    /// A set of up to 32 flags, indexed from 0.
    /// </summary>
    public class CBitArray
    {
        protected uint m_uiBits;

        public void ClearArray() { m_uiBits = 0; }
        public bool GetBit(int a_iIndex) { return (m_uiBits & (1u << a_iIndex)) != 0; }
        public void SetBit(int a_iIndex, bool a_bValue)
        {
            if (a_bValue)
                m_uiBits |= 1u << a_iIndex;
            else
                m_uiBits &= ~(1u << a_iIndex);
        }
    }
}
