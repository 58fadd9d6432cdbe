/*
 * Pairs a map with a list of nodes, storing both references as given with no null checks.
 */
using System.Collections.Generic;

namespace Business.BusinessModel.Model
{
    public class SearchResult
    {
        public MapModel mapModel;
        public List<NodeModel> nodeModels;

        public SearchResult(MapModel mapModel, List<NodeModel> nodeModels)
        {
            this.mapModel = mapModel;
            this.nodeModels = nodeModels;
        }
    }
}
