/*
 * Declares Prism event types nested in Notify. Each is a CompositePresentationEvent whose generic
 * argument is the one payload that Publish passes and every subscriber receives. None adds
 * members, so each type only serves as a channel key. In Prism such events are fetched from an
 * event aggregator with GetEvent<T>(), and publishers and subscribers must name the same nested
 * type to meet.
 */
using Business.BusinessModel;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Drawing;

namespace GraphicsLayoutHelper
{
    public class Notify
    {
        public class UpdateCanvasArea : CompositePresentationEvent<Size> { }

        public class ShowPage : CompositePresentationEvent<string> { }
        public class UpdateMapTreeViewNodeText : CompositePresentationEvent<MapModel> { }
        public class SetCurrPageScrollPos : CompositePresentationEvent<MapModel> { }

        public class SetToolPanel : CompositePresentationEvent<MMNormalNode> { }
        public class ScrollPageRootNodeToCenter : CompositePresentationEvent<string> { }
        public class ScrollNodeToPageCenter : CompositePresentationEvent<MMBaseNode> { }
        public class SetDralaTorToolFieldEnable : CompositePresentationEvent<bool> { }
        public class CloseTwoBarCodeForm : CompositePresentationEvent<System.Drawing.Point> { }
        public class SetMapLoadingCtrlState : CompositePresentationEvent<bool> { }
        public class RecordPrePageId : CompositePresentationEvent<string> { }
        public class CloseLoading : CompositePresentationEvent<bool> { }

        public class OpenRecordPageId : CompositePresentationEvent<bool> { }
        public class ReflushUndoState : CompositePresentationEvent<MMUndoManager> { }
        public class SetNarrowAndEnlargeBtnState : CompositePresentationEvent<float> { }
        public class ChangePageSkin : CompositePresentationEvent<List<int>> { }

        public class EnableFontTool : CompositePresentationEvent<List<MMBaseNode>> { }

        /// <summary>
        /// The payload is an untyped List&lt;object&gt;, so the compiler checks neither the count
        /// nor the types of its items; subscribers must cast each element themselves.
        /// </summary>
        public class LoadPageByMapModel : CompositePresentationEvent<List<object>> { }
        public class SetFontToolTargetPage : CompositePresentationEvent<GraphCanvas> { }

    }
}
