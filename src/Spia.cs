/*
 * Caso bundles one case: its index, its Estrazione (null until assigned), two flags that start
 * false, two StatisticaSortita tables, two Sortite maps and two Numeri sets. Casi maps integer
 * keys to Caso objects.
 */
using LottoLibrary2;

using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using System.Security;
using System.Windows.Forms;


namespace SuperMetodi
{
    public class Caso
    {
        public int Indice = 0;
        public Estrazione Estrazione = null;
        public bool vincente = false;
        public bool inCorso = false;

        public StatisticaSortita statisticaAmbi = new StatisticaSortita();
        public StatisticaSortita statisticaAmbate = new StatisticaSortita();
        public Sortite Sortite = new Sortite();
        public Sortite SortiteInLunghetta = new Sortite();
        public Numeri Giocata = new Numeri();
        public Numeri Abbinamenti = new Numeri();
    }

    public class Casi
    {
        public Dictionary<int,Caso> Items= new Dictionary<int,Caso>();
    }
}
