/*
 * Holds mutable settings with ready defaults: field initializers set the numeric values, and the
 * constructor fills the lists and the Numeri set. Each property exposes its backing field
 * directly, so assigning a list or a Numeri replaces it by reference, and the caller's object is
 * then shared with this instance.
 */
using LottoLibrary2;
using System;
using System.Collections.Generic;

namespace SuperMetodi
{
    public class ConfigurazioneSpia
    {
        private bool _eventoIndiceEstrazione = true;
        /// <summary>
        /// This is read once, when the object is constructed, so the static archive must be
        /// available at that moment. The int is copied, so later growth of the archive does not
        /// change it.
        /// </summary>
        private int _idxEstrazioneEnd = Statiche.archivio.NumeroEstrazioni;
        private int _casi = 10;
        private int _colpi = 10;
        private int _indiceMensile = 1;
        private Numeri _spie = new Numeri();
        private List<TipoRuota> _ruoteSpie = new List<TipoRuota>();
        private List<Posizione> _posizioniSpie = new List<Posizione>();
        private int _minPresSpia = 1;
        private List<int> _mesiCiclica = new List<int>();
        private List<TipoRuota> _ruoteGiocoImpostate = new List<TipoRuota>();

        public bool EventoIndiceEstrazione { get => _eventoIndiceEstrazione; set => _eventoIndiceEstrazione = value; }
        public int IdxEstrazioneEnd { get => _idxEstrazioneEnd; set => _idxEstrazioneEnd = value; }
        public int Casi { get => _casi; set => _casi = value; }
        public int Colpi { get => _colpi; set => _colpi = value; }
        public int IndiceMensile { get => _indiceMensile; set => _indiceMensile = value; }
        public Numeri Spie { get => _spie; set => _spie = value; }
        public List<TipoRuota> RuoteSpie { get => _ruoteSpie; set => _ruoteSpie = value; }
        public List<Posizione> PosizioniSpie { get => _posizioniSpie; set => _posizioniSpie = value; }
        public int MinPresSpia { get => _minPresSpia; set => _minPresSpia = value; }
        public List<TipoRuota> RuoteGiocoImpostate { get => _ruoteGiocoImpostate; set => _ruoteGiocoImpostate = value; }
        public List<int> MesiCiclica { get => _mesiCiclica; set => _mesiCiclica = value; }

        public ConfigurazioneSpia()
        {
            _ruoteSpie.Add(TipoRuota.Cagliari);
            // Adds every value of Posizione, so the default list covers all positions.
            foreach (Posizione posizione in Enum.GetValues(typeof(Posizione)))
                _posizioniSpie.Add(posizione);
            _spie.AggiungiNumero(1);
            _ruoteGiocoImpostate.Add(TipoRuota.Cagliari);
            // Adds the values 1 through 12, giving twelve entries.
            for (int i = 1; i <= 12; i++)
                _mesiCiclica .Add(i);
        }
    }
}
