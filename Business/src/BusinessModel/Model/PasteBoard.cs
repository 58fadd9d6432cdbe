/*
 * Keeps one process-wide paste buffer of maps and nodes. The buffer is created on the first
 * DefaultPasteBoard call and reused after that, because the constructor is private. Nodes
 * accumulate without repeating an identifier until ClearNodeModel empties them, while each
 * AddMapModels call replaces the maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.BusinessModel.Model
{
    public class PasteBoard
    {
        public List<MapModel> pasteMapModels;
        public List<NodeModel> pasteNodeModels;

        private PasteBoard()
        {
            pasteMapModels = new List<MapModel>();
            pasteNodeModels = new List<NodeModel>();
        }

        private static PasteBoard _pasteBoard;

        public static PasteBoard DefaultPasteBoard()
        {
            if (_pasteBoard == null)
            {
                _pasteBoard = new PasteBoard();
            }
            return _pasteBoard;
        }

        public void AddNodeModels(List<NodeModel> models)
        {
            // The filter checks only what is already buffered, so two models with the same
            // identifier inside one incoming list are both added.
            var modelList = models.FindAll(p => !pasteNodeModels.Select(s => s.identifier).Contains(p.identifier));
            pasteNodeModels.AddRange(modelList);
        }

        public void AddMapModels(List<MapModel> models)
        {
            // Assigning a new list drops the earlier maps, and code still holding the old list
            // reference keeps its old contents.
            pasteMapModels = new List<MapModel>();
            pasteMapModels.AddRange(models);
        }

        public void ClearNodeModel()
        {
            this.pasteNodeModels.Clear();
        }
    }
}
