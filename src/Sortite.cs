/*
 * Groups Sortita records by TipoCombinazione, with one list per key.
 */
using LottoLibrary2;
using System.Collections.Generic;

namespace SuperMetodi
{
    public class Sortite
    {
        public Dictionary<TipoCombinazione,List< Sortita>> Items = new Dictionary<TipoCombinazione, List<Sortita>>();

    }
}
