/*
 * StatisticaSortita maps string keys to DatoStatisticaSortita entries. Each entry pairs a Numeri
 * set with an integer list CasiCoperti and the Sortita records it holds.
 */
using LottoLibrary2;

using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using System.Security;
using System.Windows.Forms;


namespace SuperMetodi
{
    public class DatoStatisticaSortita
    {
        public Numeri sortita= new Numeri();
        public List<int> CasiCoperti = new List<int>();
        public List<Sortita> Sortite = new List<Sortita>();
    }

    public class StatisticaSortita
    {
        public Dictionary<string,DatoStatisticaSortita> Items = new Dictionary<string, DatoStatisticaSortita>();
    }
}
