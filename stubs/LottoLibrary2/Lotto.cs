// Stand-in for the draw, number and enum types of the maker's LottoLibrary2, which can't be had:
// only what Super Metodi uses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LottoLibrary2
{
    /// <summary>
    /// Estrazione holds a draw's date and five numbers per wheel, in TipoRuota's order, and gives
    /// them as dd/MM/yyyy text and space-joined two-digit numbers.
    /// </summary>
    public enum TipoRuota
    {
        Bari, Cagliari, Firenze, Genova, Milano, Napoli, Palermo, Roma, Torino, Venezia, Nazionale
    }

    public enum Posizione
    {
        Primo, Secondo, Terzo, Quarto, Quinto
    }

    public enum TipoCombinazione
    {
        Ambata, Ambo, Terno, Quaterna, Cinquina
    }

    public class Sortita
    {
    }

    public class Numeri
    {
        private readonly List<int> _numeri = new List<int>();

        public void AggiungiNumero(int numero)
        {
            _numeri.Add(numero);
        }
    }

    public class Estrazione
    {
        /// <summary>The five numbers of each wheel, in TipoRuota's order.</summary>
        internal readonly int[,] Estratti = new int[ArchivioEstrazioni.Ruote.Length, 5];

        internal Estrazione(DateTime data)
        {
            Data = data;
        }

        public DateTime Data { get; }

        internal string DataTesto => Data.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        internal string NumeriRuota(TipoRuota ruota)
        {
            string[] numeri = new string[5];
            for (int i = 0; i < 5; i++) numeri[i] = Estratti[(int)ruota, i].ToString("00");
            return string.Join(" ", numeri);
        }
    }

    public class LottoEngine
    {
        private readonly ArchivioEstrazioni _archivio;

        public LottoEngine(ArchivioEstrazioni archivio)
        {
            _archivio = archivio;
        }
    }
}
