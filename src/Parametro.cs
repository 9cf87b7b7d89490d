/*
 * Describes one operand of a method, which is either the number drawn at a given position on a
 * given wheel or a fixed number, and may carry a function applied to it. ToString builds a
 * readable label from the fields that match the current type and then wraps it in the function's
 * name. Indice holds the number passed to the constructor.
 */
using Utility;
using LottoLibrary2;
using System.CodeDom.Compiler;

namespace SuperMetodi
{
    /// <summary>
    /// Estratto makes the label use Ruota and PosizioneRuota, and Fisso makes it use the Fisso
    /// value.
    /// </summary>
    public enum TipoParametro 
    {
        Estratto, Fisso
    }

    public enum Funzione 
    {
        Nessuna, Figura, Complemento91
    }

    public class Parametro
    {
        private TipoParametro _tipo;
        public TipoParametro TipoParametro
        { get { return _tipo; } set { _tipo = value; } }

        // ruota per TipoParametro.Estratto

        private TipoRuota _tipoRuota;
        	
			
		public TipoRuota Ruota
        { get { return _tipoRuota; } set { _tipoRuota = value; } }
        
        private int _posizioneRuota;
        public int PosizioneRuota
        { get { return _posizioneRuota; } set { _posizioneRuota = value; } }

        // Fisso per TipoParametro.Fisso

        private int _fisso;
        public int Fisso
        { get { return _fisso; } set { _fisso = value; } }

        private int _index = 0;
        public int Indice
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// With these defaults, new Parametro(0).ToString() returns "1° estratto sulla ruota di
        /// Bari".
        /// </summary>
        public Parametro(int indice) 
        {
            _index = indice;
            _tipo = TipoParametro.Estratto;
            _tipoRuota = TipoRuota.Bari;
            _posizioneRuota = 1;
            _fisso = 1;
            _funzione = Funzione.Nessuna;
        }

		private Funzione _funzione;

        public override string ToString()
        {
            string ret = "";
            // Only the fields of the current type are read, and the setters never clear the
            // others, so switching the type back shows the earlier values again.
            switch (_tipo) 
            {
                case TipoParametro.Fisso: 
                    ret = "Fisso " + _fisso.ToString(); 
                    break;
                case TipoParametro.Estratto: 
                    ret = _posizioneRuota.ToString() + "° estratto sulla ruota di " + _tipoRuota.ToString();
                    break;
        	}
            // The function wraps the finished base label, so Figura on a fixed 5 gives "Figura
            // (Fisso 5)" and Nessuna leaves the label as it is.
            switch (_funzione)
            {
                case Funzione.Nessuna: break;
                case Funzione.Figura: ret = "Figura (" + ret + ")"; break;
                case Funzione.Complemento91: ret = "Compl 91 (" + ret + ")"; break;
            }
            return ret;
        }
    }

    
}
