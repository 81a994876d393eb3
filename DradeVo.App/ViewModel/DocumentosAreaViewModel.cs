/*
 * Wraps an already loaded list of area documents for binding and records once whether it was
 * empty; nothing here fetches or changes documents.
 */
using DradeVo.App.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DradeVo.App.ViewModel
{
    /// <summary>The documents of an area, as AreaViewModel loaded them.</summary>
    public class DocumentosAreaViewModel : VellaroViewModelBase
    {
        public ObservableCollection<DocumentosArea> DocumentosAreas { get; }

        public bool SinDocumentos { get; }

        public DocumentosAreaViewModel(List<DocumentosArea> documentosAreas)
        {
            // A null list becomes an empty collection, so SinDocumentos is then true.
            DocumentosAreas = new ObservableCollection<DocumentosArea>(documentosAreas ?? new List<DocumentosArea>());
            SinDocumentos = !DocumentosAreas.Any();
        }
    }
}
