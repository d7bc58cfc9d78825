using Dornelor;
using Xunit;

namespace Tests
{
    public class NHashtableTests
    {
        [Fact]
        public void KeysComeBackInInsertionOrder()
        {
            NHashtable ht = new NHashtable();
            string[] keys = { "zeta", "alpha", "mid", "ID" };
            foreach (string k in keys) ht.Add(k, null);
            ht.Remove("alpha");
            ht["new"] = 1;
            Assert.Equal(new object[] { "zeta", "mid", "ID", "new" }, new System.Collections.ArrayList(((System.Collections.Hashtable)ht).Keys).ToArray());
        }
    }
}
