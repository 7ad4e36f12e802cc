/*
 * Keeps a scene-wide list of the mosaic pieces under this object. Init gathers them once, and
 * PaintMosaic restores the normal outline of every listed piece except the one currently selected.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;

namespace Mosaic
{
    public class MosaicController:SceneSingleton<MosaicController>
    {
        private List<MosaicPiece> _listMosaicPieces;
        protected override void Init()
        {
            _listMosaicPieces = new List<MosaicPiece>();
            // GetComponentsInChildren skips inactive children by default, so pieces inactive at
            // Init never join the list.
            _listMosaicPieces.AddRange(GetComponentsInChildren<MosaicPiece>());
        }

        public void PaintMosaic()
        {
            for (var index = 0; index < _listMosaicPieces.Count; index++)
            {
                _listMosaicPieces[index].PaintMosaic();
            }
        }
    }
}
