/*
 * Extends ZuluMap with map behavior that converts positions between the active view's coordinate
 * system and each layer's own CRS before hit tests, edits and zooms. The mouse handlers share a
 * small state machine in FCurOp. In BeginMove a left-up makes an edit copy and enters EndMove,
 * mouse moves drag that copy, and the next left-up moves the real element. In EditContour a
 * left-down on a vertex enters MovePoint, moves reshape a temporary copy, and release writes its
 * contour back. Objects are named by strings made of the layer UserName, an underscore and the
 * element ID; click events, update events, zoom and search methods all pass this form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;
using ZuluLib;
using System.Windows.Forms;
using System.Drawing;
using ObvaTo.Data;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using ObvaTo.Forms;
using AxZuluOcx;
using DevExpress.XtraEditors;

namespace ObvaTo.Map
{
    /// <summary>
    /// Declares no fields of its own: the edit state (FCurOp, FEditID, FtempID, FEditPoint, FdX,
    /// FdY, FListEditPoint) and WorkLayers are inherited. These overrides must keep that state
    /// consistent, for example by resetting FtempID and FEditPoint to -1 whenever a temporary copy
    /// is deleted.
    /// </summary>
    public class ZuluMap7 : ZuluMap
    {
        public ZuluMap7(VspUserControl control, UnitOfWork Session) : base(control, Session) { }
        public ZuluMap7(VspUserControl control) : base(control) { }

        /// <summary>
        /// Runs on every pointer move and does one of three things, chosen by FCurOp. In None it
        /// reports the object under the cursor through OnMapMouseMove. In MovePoint it either drags
        /// one vertex of the temporary copy or, once the state is no longer the left button,
        /// commits it. In EndMove it drags the temporary copy of a whole element.
        /// </summary>
        protected override void axZuluMap_OnMouseMove(object sender, AxZuluOcx._DMapCtlEvents_OnMouseMoveEvent e)
        {
            // Uses Exist rather than a null check, so the indexer below is read only for a Level
            // that Exist accepts.
            if (!WorkLayers.Exist(Level)) return;
            WorkLayer W = WorkLayers[Level];

            // Screen pixels from the event are turned into W.Layer's CRS through GetPointLayer;
            // every case below reads this single point, so edits and hit tests run in the work
            // layer's coordinates.
            ZPoint P = GetPointLayer(W.Layer, e.x, e.y);

            switch (FCurOp)
            {
                case CupOp.None:
                    MapMouseEventArgs ev = new MapMouseEventArgs();
                    // Button 0 marks a plain move with no button, unlike the MouseButtons.Left and
                    // MouseButtons.Right set by the click handlers.
                    ev.Button = 0;
                    ev.X = e.x;
                    ev.Y = e.y;
                    int localID;
                    if (FMapMode == MapMode.Edit)
                    {
                        // In Edit mode the hit test goes straight to the stored layer, so the
                        // reported ID is the stored element's.
                        localID = W.Layer.ElemIDByXY(P.X, P.Y);
                    }
                    else
                    {
                        // P was converted for W.Layer's CRS yet is also used against TempLayer;
                        // CreateTempLayer sets a new layer's CRS to that of the layer it is given,
                        // which keeps these coordinates valid when that layer is W.Layer.
                        if(W.TempLayer != null)
                            localID = W.TempLayer.ElemIDByXY(P.X, P.Y);
                        else
                            localID = W.Layer.ElemIDByXY(P.X, P.Y);
                        
                        // When the hit element equals W.ElemFlagID on a State or Tube level, the
                        // ID is swapped for W.IDObjectToFlag, so the event carries that ID instead
                        // of the hit element's own. Both branches do the same swap; only the level
                        // type differs.
                        if(W.itemMapLevel != null && W.itemMapLevel.TypeLevel == (int)TypeLevelEnum.State && W.ElemFlagID == localID)
                            localID = W.IDObjectToFlag;
                        else if (W.itemMapLevel != null && W.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Tube && W.ElemFlagID == localID)
                            localID = W.IDObjectToFlag;
                    }
                    // No hit on the work layer: GetMapLevels is called, then the map layers are
                    // scanned in order and the first element under the cursor is taken, skipping
                    // layers whose Name contains the marker text tested below.
                    if (localID == -1)
                    {
                        GetMapLevels();
                        Layer ZL = null;
                        Element E = null;
                        // The map's Layers collection is indexed from 1, hence the bounds: with 3
                        // layers indx runs 1, 2, 3. The loop stops at the first hit, so an earlier
                        // layer in this order wins over later ones.
                        for (short indx = 1; indx < axZuluMap.Map.Layers.Count + 1; indx++)
                        {
                            ZL = axZuluMap.Map.Layers[indx];
                            if (!ZL.Name.Contains("#ВЗЛЕТСП"))
                            {
                                // P is recomputed for each layer because layers may carry
                                // different CRSs; after the loop it holds the point for the last
                                // layer examined.
                                P = GetPointLayer(ZL, e.x, e.y);
                                localID = ZL.ElemIDByXY(P.X, P.Y);
                                if (localID != -1)
                                {
                                    E = ZL.Elements.GetElement(localID);
                                    break;
                                }

                            }
                        }

                        // ZL keeps the last layer visited even when nothing was hit, so success is
                        // judged by localID and E as well. A hit on element 15 of a layer whose
                        // UserName is L1 yields the ID L1_15; otherwise the ID is left empty.
                        if (!(localID == -1 || ZL == null || E == null))
                        {
                            ev.MapObjectID = ZL.UserName + "_" + localID.ToString();
                            // NameObject is filled only when the element has a type; otherwise it
                            // stays unset.
                            if (E.Type != null)
                                ev.NameObject = E.Type.Name;

                            ev.Object = E;
                            ev.Layer = ZL;
                        }
                        else
                            ev.MapObjectID = "";
                    }
                    else
                        ev.MapObjectID = W.Layer.UserName + "_" + localID.ToString();

                    // Raised for each move in None, including when nothing is under the cursor, in
                    // which case MapObjectID is empty.
                    OnMapMouseMove(ev);
                    break;
                // Vertex drag: the temporary copy FtempID on EditLayer gets a fresh contour that
                // repeats every top except FEditPoint, which is placed at the cursor minus the
                // grab offset FdX, FdY set on left-down. Example: grabbing 2 units to the right of
                // a vertex at X 100 gives FdX 2; with the cursor at X 130 the vertex goes to 128.
                case CupOp.MovePoint:
                    // Compared by equality, so the drag continues only while the state is exactly
                    // the left button; any other state, such as a move after release, takes the
                    // commit branch.
                    if(e.state == ZuluOcx.eMouseState.eLeftButton)
                    {
                        // Element lookups below go through MyZuluTools.GetElement by ID, and this
                        // guard throws unless the layer's Elements.Count reports -1.
                        if (W.EditLayer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                        Element E = MyZuluTools.GetElement(W.EditLayer, FtempID);
                        Contour Cont = E.Contour;
                        Contour Cont1 = new ContourClass();
                        // Contour tops are numbered from 1 to NumTops, matching the one-based
                        // FEditPoint.
                        for (int I = 1; I <= Cont.NumTops; I++)
                        {
                            if (I != FEditPoint)
                                Cont1.AddPoint(Cont.GetX(I), Cont.GetY(I));
                            else
                                Cont1.AddPoint(P.X - FdX, P.Y - FdY);
                        }
                        // Only the temporary copy changes here; the stored element is untouched
                        // until the commit.
                        E.SetContour(Cont1);
                    }
                    else
                    {
                        // Commit path: the copy's contour is written onto the stored element
                        // FEditID, and the vertex marker at FListEditPoint[FEditPoint - 1]
                        // (zero-based list, one-based top) is moved onto the new top. The copy is
                        // then deleted and the state returns to EditContour. No
                        // OnUpdateObjectEvent is raised on this path, unlike the left-up commit.
                        if (W.EditLayer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                        Element E = MyZuluTools.GetElement(W.EditLayer, FtempID);
                        Contour Cont = E.Contour;
                        E = MyZuluTools.GetElement(W.Layer, FEditID);
                        E.SetContour(Cont);
                        E = MyZuluTools.GetElement(W.EditLayer, FListEditPoint[FEditPoint - 1]);
                        E.MoveToXY(Cont.GetX(FEditPoint), Cont.GetY(FEditPoint));
                        // FtempID and FEditPoint are reset to -1 only after their last use, since
                        // the marker lookup above still needs FEditPoint.
                        W.EditLayer.DeleteElement(FtempID);
                        FtempID = -1;
                        FEditPoint = -1;
                        FCurOp = CupOp.EditContour;
                    }
                    break;

                // Whole-element move: the copy follows the cursor, offset by FdX, FdY taken from
                // the element center at BeginMove, so the grabbed point stays under the pointer.
                case CupOp.EndMove:
                    {
                        if (W.EditLayer.Elements.Count != -1)
                            throw new Exception("Доступ к элементам слоя не по ключу");
                        Element Ed = MyZuluTools.GetElement(W.EditLayer, FtempID);

                        Ed.MoveToXY(P.X - FdX, P.Y - FdY);
                    }
                    break;

            }
        }

        /// <summary>
        /// Right-button release. Positions come from the event's realX, realY in the active view's
        /// CRS and are converted to the work layer's CRS. In None it reports the clicked object
        /// through OnMapMouseClick with the right button; in EditContour it opens ConMenu. Other
        /// states ignore the click.
        /// </summary>
        protected override void axZuluMap_OnMouseRightUp(object sender, AxZuluOcx._DMapCtlEvents_OnMouseRightUpEvent e)
        {
            // Reads the indexer directly and returns when it yields null, unlike the move handler,
            // which asks Exist first.
            WorkLayer W = WorkLayers[Level];
            if (W == null) return;
            double realX, realY;
            CRS L = W.Layer.GetCRS();
            CRS M = axZuluMap.Map.Views.Active.GetCRS();
            // realX and realY are overwritten with work-layer coordinates; e.realX and e.realY
            // keep the view values for the fallback search below.
            M.ConvertPoint(e.realX, e.realY, L, out realX, out realY);
            switch (FCurOp)
            {
                case CupOp.None:
                    MapMouseEventArgs ev = new MapMouseEventArgs();
                    ev.Button = MouseButtons.Right;
                    ev.X = e.x;
                    ev.Y = e.y;
                    int localID;
                    if (FMapMode == MapMode.Edit)
                    {
                        localID = W.Layer.ElemIDByXY(realX, realY);                        
                    }
                    else
                    {
                        // Outside Edit mode, hits are tested against TempLayer, where the painted
                        // copies of objects live, when it exists.
                        if (W.TempLayer != null)
                            localID = W.TempLayer.ElemIDByXY(realX, realY);
                        else
                            localID = W.Layer.ElemIDByXY(realX, realY);
                        // Same flag substitution as on mouse move, so a right-click on the element
                        // in W.ElemFlagID is reported under W.IDObjectToFlag.
                        if (W.itemMapLevel != null && W.itemMapLevel.TypeLevel == (int)TypeLevelEnum.State && W.ElemFlagID == localID)
                            localID = W.IDObjectToFlag;
                        else if (W.itemMapLevel != null && W.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Tube && W.ElemFlagID == localID)
                            localID = W.IDObjectToFlag;
                    }
                    if (localID == -1)
                    {
                        GetMapLevels();
                        // Unlike hover, a click changes selection: ClearSelectobject runs first,
                        // and the element found by the scan is added to its layer's Selection.
                        ClearSelectobject();
                        Layer ZL = null;
                        Element E = null;
                        for (short indx = 1; indx < axZuluMap.Map.Layers.Count + 1; indx++)
                        {
                            ZL = axZuluMap.Map.Layers[indx];
                            if (!ZL.Name.Contains("#ВЗЛЕТСП"))
                            {
                                // Each layer's own CRS is fetched and the original event point
                                // converted again, so L, realX and realY end up holding values for
                                // the last layer scanned.
                                L = ZL.GetCRS();
                                M.ConvertPoint(e.realX, e.realY, L, out realX, out realY);
                                localID = ZL.ElemIDByXY(realX, realY);
                                if (localID != -1)
                                {
                                    E = ZL.Elements.GetElement(localID);
                                    ZL.Selection.AddElem(localID);
                                    break;
                                }
                            }
                        }

                        if (!(localID == -1 || ZL == null || E == null))
                        {
                            ev.MapObjectID = ZL.UserName + "_" + localID.ToString();
                            if (E.Type != null)
                                ev.NameObject = E.Type.Name;
                            ev.Object = E;
                            ev.Layer = ZL;
                        }
                        else
                            ev.MapObjectID = "";
                    }
                    else
                        ev.MapObjectID = W.Layer.UserName + "_" + localID.ToString();

                    // Raised for every right-click in None, with an empty MapObjectID when no
                    // layer had an element under the cursor.
                    OnMapMouseClick(ev);
                    break;

                // During contour editing the right button does no hit test; ConMenu is shown over
                // axZuluMap at the event's pixel position.
                case CupOp.EditContour:
                    ConMenu.Show(axZuluMap, e.x, e.y);
                    break;
            }
        }

        /// <summary>
        /// Left-button release, the main step of the edit state machine. In None it reports the
        /// clicked object as the right-click handler does, but with MouseButtons.Left. BeginMove
        /// starts a whole-element move and EndMove finishes it. EditContour adds or removes a
        /// vertex on a Ctrl click, and MovePoint commits a vertex drag. Each path that changes the
        /// stored element raises OnUpdateObjectEvent with its layer-qualified ID.
        /// </summary>
        protected override void axZuluMap_OnMouseLeftUp(object sender, AxZuluOcx._DMapCtlEvents_OnMouseLeftUpEvent e)
        {
            WorkLayer W = WorkLayers[Level];
            if (W == null) return;
            double realX, realY;
            CRS L = W.Layer.GetCRS();
            CRS M = axZuluMap.Map.Views.Active.GetCRS();
            // The states below work with these work-layer coordinates; the None fallback
            // re-derives them per layer.
            M.ConvertPoint(e.realX, e.realY, L, out realX, out realY);
            switch (FCurOp)
            {
                case CupOp.None:
                    MapMouseEventArgs ev = new MapMouseEventArgs();
                    ev.Button = MouseButtons.Left;
                    ev.X = e.x;
                    ev.Y = e.y;
                    int localID;
                    if (FMapMode == MapMode.Edit)
                    {
                        localID = W.Layer.ElemIDByXY(realX, realY);
                    }
                    else
                    {
                        if (W.TempLayer != null)
                            localID = W.TempLayer.ElemIDByXY(realX, realY);
                        else
                            localID = W.Layer.ElemIDByXY(realX, realY);

                        if (W.itemMapLevel != null && W.itemMapLevel.TypeLevel == (int)TypeLevelEnum.State && W.ElemFlagID == localID)
                            localID = W.IDObjectToFlag;
                        else if (W.itemMapLevel != null && W.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Tube && W.ElemFlagID == localID)
                            localID = W.IDObjectToFlag;
                    }

                    if (localID == -1)
                    {
                        GetMapLevels();
                        ClearSelectobject();

                        Layer ZL = null;
                        Element E = null;

                        for (short indx = 1; indx < axZuluMap.Map.Layers.Count + 1; indx++)
                        {
                            ZL = axZuluMap.Map.Layers[indx];
                            if (!ZL.Name.Contains("#ВЗЛЕТСП"))
                            {
                                L = ZL.GetCRS();
                                M.ConvertPoint(e.realX, e.realY, L, out realX, out realY);
                                localID = ZL.ElemIDByXY(realX, realY);
                                if (localID != -1)
                                {
                                    E = ZL.Elements.GetElement(localID);
                                    ZL.Selection.AddElem(localID);
                                    break;
                                }
                            }
                        }

                        if (!(localID == -1 || ZL == null || E == null))
                        {
                            ev.MapObjectID = ZL.UserName + "_" + localID.ToString();
                            if (E.Type != null)
                                ev.NameObject = E.Type.Name;
                            ev.Object = E;
                            ev.Layer = ZL;
                        }
                        else
                            ev.MapObjectID = "";
                    }
                    else
                        ev.MapObjectID = W.Layer.UserName + "_" + localID.ToString();

                    OnMapMouseClick(ev);
                    break;
                // First click of a move: the offset between the click and the element center is
                // kept in FdX, FdY. AddEditObject returns the ID, kept in FtempID, that later
                // steps look up on EditLayer, and the state becomes EndMove so that moves drag
                // that copy. FEditID must already name the element, since it is not set here.
                // Example: center (50, 40) and click (53, 41) give FdX 3 and FdY 1.
                case CupOp.BeginMove:
                    if (W.Layer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                    Element _E = MyZuluTools.GetElement(W.Layer, FEditID);
                    FdX = realX - _E.GetCenter().X;
                    FdY = realY - _E.GetCenter().Y;
                    FtempID = AddEditObject(_E);
                    FCurOp = CupOp.EndMove;
                    break;
                // Second click: the copy is deleted and the stored element moved to the click
                // minus the offset; with the offsets above, a release at (80, 60) moves it to (77,
                // 59). FEditID is read for the update event before it and FtempID are reset to -1
                // and the state returns to None.
                case CupOp.EndMove:
                    if (W.Layer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                    W.EditLayer.DeleteElement(FtempID);
                    _E = MyZuluTools.GetElement(W.Layer, FEditID);
                    _E.MoveToXY(realX - FdX, realY - FdY, true);
                    OnUpdateObjectEvent(new UpdateObjectEventArgs { item = W.itemMapLevel, IDObject = W.Layer.UserName + "_" + FEditID.ToString() });
                    FCurOp = CupOp.None;
                    FtempID = -1;
                    FEditID = -1;
                    break;
                // Vertex add or remove, only when e.state equals eCtrlKey; a plain click in this
                // state does nothing here. GetContourInfo reports a click on a top (isPoint true,
                // with TopNum), one near an edge (isPoint false, with the insertion point and
                // TopNum), or null.
                case CupOp.EditContour:
                    Contour c;
                    if (e.state == ZuluOcx.eMouseState.eCtrlKey)
                    {
                        ContourInfo _c = GetContourInfo(MyZuluTools.GetElement(W.Layer, FEditID).Contour, realX, realY); 
                        //Контур над точкой и р был нажат Contrl то стираем эту точку
                        if (_c != null && _c.isPoint == true)
                        {
                            _E = MyZuluTools.GetElement(W.Layer, FEditID);

                            c = _E.Contour;

                            // A top is dropped only while the contour has more than 3, so this
                            // path cannot take an area below a triangle. Example: with 4 tops,
                            // removing TopNum 2 leaves tops 1, 3 and 4, and FListEditPoint[1] is
                            // deleted from EditLayer and from the list.
                            if (c.NumTops > 3)
                            {
                                Contour C2 = new ContourClass();
                                for (int I = 1; I <= c.NumTops; I++)
                                    if (I != _c.TopNum)
                                        C2.AddPoint(c.GetX(I), c.GetY(I));
                                _E.SetContour(C2);
                                W.EditLayer.DeleteElement(FListEditPoint[_c.TopNum - 1]);
                                FListEditPoint.RemoveAt(_c.TopNum - 1);
                                OnUpdateObjectEvent(new UpdateObjectEventArgs { item = W.itemMapLevel, IDObject = W.Layer.UserName + "_" + FEditID.ToString() });
                            }                            
                        }
                        //Контур не над точкой и р был нажат Contrl то добавляем точку
                        if (_c != null && _c.isPoint == false)
                        {
                            // _c is not recomputed after a removal, so at most one of the two
                            // branches runs. The new marker goes into FListEditPoint at TopNum -
                            // 1, the zero-based slot matching the one-based TopNum passed to
                            // InsertPoint, so list positions keep following contour tops.
                            _E = MyZuluTools.GetElement(W.Layer, FEditID);

                            c = _E.Contour;

                            c.InsertPoint(_c.realX, _c.realY, _c.TopNum);
                            _E.SetContour(c);
                            FListEditPoint.Insert(_c.TopNum - 1, AddEditPoint(_c.realX, _c.realY));
                            OnUpdateObjectEvent(new UpdateObjectEventArgs { item = W.itemMapLevel, IDObject = W.Layer.UserName + "_" + FEditID.ToString() });
                        }

                    }                    
                    break;
                // Release after a vertex drag: the dragged copy's contour replaces the stored
                // element's, and the vertex marker is moved to the release point minus FdX, FdY.
                // The copy is then deleted and editing returns to EditContour, after which the
                // change is announced through OnUpdateObjectEvent.
                case CupOp.MovePoint:
                    if (W.EditLayer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");

                    _E = MyZuluTools.GetElement(W.EditLayer, FtempID);
                    c = _E.Contour;

                    _E = MyZuluTools.GetElement(W.Layer, FEditID);
                    _E.SetContour(c);
                    _E = MyZuluTools.GetElement(W.EditLayer, FListEditPoint[FEditPoint - 1]);
                    _E.MoveToXY(realX - FdX, realY - FdY, false, false);
                    W.EditLayer.DeleteElement(FtempID);
                    FtempID = -1;
                    FEditPoint = -1;
                    FCurOp = CupOp.EditContour;
                    OnUpdateObjectEvent(new UpdateObjectEventArgs { item = W.itemMapLevel, IDObject = W.Layer.UserName + "_" + FEditID.ToString() });
                    break;
            }

            

        }

        /// <summary>
        /// Left-button press, used only in EditContour: a press on a top of element FEditID begins
        /// a vertex drag unless bit value 8 is set in e.state. The offset between press and top
        /// goes into FdX, FdY, AddEditObject makes a temporary copy, the top number goes to
        /// FEditPoint and the state becomes MovePoint. Mouse moves and the release then carry the
        /// drag.
        /// </summary>
        protected override void axZuluMap_OnMouseLeftDown(object sender, AxZuluOcx._DMapCtlEvents_OnMouseLeftDownEvent e)
        {
            WorkLayer W = WorkLayers[Level];
            if (W == null) return;
            switch (FCurOp)
            {
                case CupOp.EditContour:
                    // The press is converted into W.Layer's CRS; the GetContourInfo override takes
                    // layer coordinates and returns the top position in the same CRS, so the
                    // subtraction below compares like with like.
                    ZPoint P = GetPointLayer(W.Layer, e.x, e.y);
                    ContourInfo c = GetContourInfo(MyZuluTools.GetElement(W.Layer, FEditID).Contour, P.X, P.Y);
                    if (c != null && c.isPoint == true)
                    {
                        if (W.Layer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                        if ((e.state & 8) != 8)
                        {
                            Element E = MyZuluTools.GetElement(W.Layer, FEditID);
                            // Example: a top at (10, 20) and a press at (10.5, 19.5) give FdX 0.5
                            // and FdY -0.5, so the top keeps that offset from the pointer while
                            // dragging.
                            FdX = P.X - c.realX;
                            FdY = P.Y - c.realY;
                            FtempID = AddEditObject(E);
                            FEditPoint = c.TopNum;
                            FCurOp = CupOp.MovePoint;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Wraps the base factory and copies the source layer's CRS onto the new layer, so points
        /// converted for the source can be hit-tested on the temp layer unchanged. A null from the
        /// base, or any exception, gives null.
        /// </summary>
        protected override Layer CreateTempLayer(Layer L)
        {
            try
            {
                Layer Lay = base.CreateTempLayer(L);
                if (Lay != null)
                {
                    Lay.SetCRS(L.GetCRS());
                    return Lay;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same wrapping for the edit layer: EditLayer then shares the source layer's CRS, which
        /// lets contours read from EditLayer copies be written straight onto W.Layer elements in
        /// the move and vertex-drag commits.
        /// </summary>
        protected override Layer CreateEditLayer(Layer L)
        {
            try
            {
                Layer Lay = base.CreateEditLayer(L);
                if (Lay != null)
                {
                    Lay.SetCRS(L.GetCRS());
                    return Lay;
                }
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Places or refreshes text labels beside painted objects of the first State level, then of
        /// the first Tube level. For each key in SListPaintNodeObjects the painted element is read
        /// from TempLayer, and its text comes from NodeListTextParams or MeasureListTextParams via
        /// the record whose MapObjectId matches. SListNodeTextObjects maps label ID to object key
        /// and decides between adding and updating. A non-null key limits the work to that object.
        /// </summary>
        public override void InitParams(int? key = null)
        {
            // FirstOrDefault takes the first State level only; if none exists this half is
            // skipped.
            WorkLayer WorkLayer = this.WorkLayers.FirstOrDefault(it => it.itemMapLevel != null && it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.State);
            CRS CRSState, CRSStatePlan;
            if (WorkLayer != null)
            {
                CRSState = WorkLayer.Layer.GetCRS();                
                // A new CRSClass switched to plan projection; it serves only as the target when
                // converting the label offset below.
                CRSStatePlan = new CRSClass();
                CRSStatePlan.ProjectionType = eProjectionType.eProjPlan;
                for (int i = 0; i < WorkLayer.SListPaintNodeObjects.Count; i++)
                {
                    // The guard sits inside the loop, so with no painted objects it never runs.
                    if (WorkLayer.TempLayer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                    // The key filter applies only when the key is in the list. Example: keys 5 and
                    // 9 with key 9 process only 9; with key 7, which is absent, both are
                    // processed.
                    if (key != null && WorkLayer.SListPaintNodeObjects.ContainsKey(key.Value) && WorkLayer.SListPaintNodeObjects.Keys[i] != key) continue;
                    Element E = MyZuluTools.GetElement(WorkLayer.TempLayer, WorkLayer.SListPaintNodeObjects.Keys[i]);
                    if (E != null)
                    {
                        // GetBaseStyle is called per object, and the result is then given this
                        // map's text height and color.
                        ElemStyle theStyle = GetBaseStyle((TypeLevelEnum)WorkLayer.itemMapLevel.TypeLevel);
                        theStyle.TextHeight = SizeUzl * FTextSize;
                        // Passing B, G and R in the red, green and blue slots with alpha 0 makes
                        // ToArgb produce 0x00BBGGRR, with red in the lowest byte. Example: pure
                        // red (255, 0, 0) becomes 255.
                        theStyle.FontColor = Color.FromArgb(0, FTextColor.B, FTextColor.G, FTextColor.R).ToArgb();
                        // No label yet for this object; checked by value, since
                        // SListNodeTextObjects is keyed by label element ID.
                        if (!WorkLayer.SListNodeTextObjects.ContainsValue(WorkLayer.SListPaintNodeObjects.Keys[i]))
                        {
                            // The record is matched on this map's ID and on the ID built from
                            // W.Layer's UserName and the painted key; no record, or no text entry
                            // for its node, means no label.
                            DbMapNode DbMapNode = session.Query<DbMapNode>().Where(c => c.MapId.Id == ItemMap.Id && c.MapObjectId == WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects.Keys[i].ToString()).FirstOrDefault();
                            if (DbMapNode != null && NodeListTextParams.ContainsKey(DbMapNode.NodeId.Id))
                            {
                                // Label offset: rows of text (split on CRLF) times TextHeight
                                // times 0.65 is passed as the X of a point from the layer CRS to
                                // the plan CRS, and the converted X is added to the center.
                                // Example: TextHeight 2 and three rows give 3.9 before conversion;
                                // the label keeps the center's Y.
                                int RowCount = NodeListTextParams[DbMapNode.NodeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None).Count();
                                double XforText, YforText;
                                CRSState.ConvertPoint(theStyle.TextHeight * RowCount * 0.65, 0, CRSStatePlan, out XforText, out YforText);
                                // The label's element ID becomes the key in SListNodeTextObjects
                                // and the object key its value; the text is moved to the same
                                // point right after creation.
                                int LayerTextLevel = WorkLayer.TempLayer.AddText(E.GetCenter().X + XforText, E.GetCenter().Y, NodeListTextParams[DbMapNode.NodeId.Id].ToString(), theStyle);
                                WorkLayer.SListNodeTextObjects.Add(LayerTextLevel, WorkLayer.SListPaintNodeObjects.Keys[i]);
                                MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel).MoveToXY(E.GetCenter().X + XforText, E.GetCenter().Y, true);
                            }
                        }
                        else
                        {
                            DbMapNode DbMapNode = session.Query<DbMapNode>().Where(c => c.MapId.Id == ItemMap.Id && c.MapObjectId == WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects.Keys[i].ToString()).FirstOrDefault();
                            if (DbMapNode != null && NodeListTextParams.ContainsKey(DbMapNode.NodeId.Id))
                            {
                                // Finds the label ID whose value is this object's key, or null; if
                                // several entries share that value, the first one wins.
                                int? LayerTextLevel = ((WorkLayer.SListNodeTextObjects.Where(it => it.Value == WorkLayer.SListPaintNodeObjects.Keys[i]).Count()) > 0) ? (int?)WorkLayer.SListNodeTextObjects.Where(it => it.Value == WorkLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault().Key : null;
                                if (LayerTextLevel != null && WorkLayer.SListNodeTextObjects.ContainsKey(LayerTextLevel.Value))
                                {
                                    int RowCount = NodeListTextParams[DbMapNode.NodeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None).Count();
                                    double NewXforText, NewYforText;
                                    CRSState.ConvertPoint(theStyle.TextHeight * RowCount * 0.65, 0, CRSStatePlan, out NewXforText, out NewYforText);
                                    try
                                    {
                                        Element ETemp = MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel.Value);
                                        // != compares object references here, not style contents.
                                        // When it reports a difference, the old label is deleted
                                        // and replaced by a new one carrying theStyle, and the
                                        // mapping moves to the new ID.
                                        if (ETemp.ElemStyle != theStyle)
                                        {
                                            WorkLayer.TempLayer.DeleteElement(LayerTextLevel.Value);
                                            WorkLayer.SListNodeTextObjects.Remove(LayerTextLevel.Value);
                                            LayerTextLevel = WorkLayer.TempLayer.AddText(E.GetCenter().X + NewXforText, E.GetCenter().Y, NodeListTextParams[DbMapNode.NodeId.Id].ToString(), theStyle);
                                            WorkLayer.SListNodeTextObjects.Add(LayerTextLevel.Value, WorkLayer.SListPaintNodeObjects.Keys[i]);
                                            ETemp = MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel.Value);
                                            ETemp.MoveToXY(E.GetCenter().X + NewXforText, E.GetCenter().Y, false);

                                        }
                                        // The text is replaced in place when only the wording
                                        // changed, and the label is moved to the offset point,
                                        // which is derived from the new row count.
                                        if (!ETemp.ElemText.Equals(NodeListTextParams[DbMapNode.NodeId.Id].ToString()))
                                        {
                                            ETemp.ElemText = NodeListTextParams[DbMapNode.NodeId.Id].ToString();
                                            ETemp.MoveToXY(E.GetCenter().X + NewXforText, E.GetCenter().Y, false);
                                        }
                                    }
                                    catch
                                    {
                                        // If reading or updating the label throws, the mapping
                                        // entry is dropped and a fresh label is added at the
                                        // offset point under a new ID.
                                        WorkLayer.SListNodeTextObjects.Remove(LayerTextLevel.Value);
                                        LayerTextLevel = WorkLayer.TempLayer.AddText(E.GetCenter().X + NewXforText, E.GetCenter().Y, NodeListTextParams[DbMapNode.NodeId.Id].ToString(), theStyle);
                                        WorkLayer.SListNodeTextObjects.Add(LayerTextLevel.Value, WorkLayer.SListPaintNodeObjects.Keys[i]);
                                        MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel.Value).MoveToXY(E.GetCenter().X + NewXforText, E.GetCenter().Y, false);
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Same label pass for the first Tube level, using DbMapMeasureScheme records and
            // MeasureListTextParams in place of nodes and NodeListTextParams; CRSState and
            // CRSStatePlan are rebuilt for this layer.
            WorkLayer = this.WorkLayers.FirstOrDefault(it => it.itemMapLevel != null && it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Tube);
            if (WorkLayer != null)
            {
                CRSState = WorkLayer.Layer.GetCRS();

                CRSStatePlan = new CRSClass();
                CRSStatePlan.ProjectionType = eProjectionType.eProjPlan;
                for (int i = 0; i < WorkLayer.SListPaintNodeObjects.Count; i++)
                {
                    if (WorkLayer.TempLayer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                    if (key != null && WorkLayer.SListPaintNodeObjects.ContainsKey(key.Value) && WorkLayer.SListPaintNodeObjects.Keys[i] != key) continue;
                    Element E = MyZuluTools.GetElement(WorkLayer.TempLayer, WorkLayer.SListPaintNodeObjects.Keys[i]);
                    if (E != null)
                    {
                        ElemStyle theStyle = GetBaseStyle((TypeLevelEnum)WorkLayer.itemMapLevel.TypeLevel);
                        theStyle.TextHeight = SizeUzl * FTextSize;
                        theStyle.FontColor = Color.FromArgb(0, FTextColor.B, FTextColor.G, FTextColor.R).ToArgb();
                        if (!WorkLayer.SListNodeTextObjects.ContainsValue(WorkLayer.SListPaintNodeObjects.Keys[i]))
                        {
                            DbMapMeasureScheme DbMapMeasureScheme = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == ItemMap.Id && c.MapObjectId == WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects.Keys[i].ToString()).FirstOrDefault();
                            if (DbMapMeasureScheme != null && MeasureListTextParams.ContainsKey(DbMapMeasureScheme.MeasureSchemeId.Id))
                            {
                                int RowCount = MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None).Count();
                                double XforText, YforText;
                                CRSState.ConvertPoint(theStyle.TextHeight * RowCount * 0.65, 0, CRSStatePlan, out XforText, out YforText);
                                int LayerTextLevel = WorkLayer.TempLayer.AddText(E.GetCenter().X + XforText, E.GetCenter().Y, MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString(), theStyle);
                                WorkLayer.SListNodeTextObjects.Add(LayerTextLevel, WorkLayer.SListPaintNodeObjects.Keys[i]);
                                MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel).MoveToXY(E.GetCenter().X + XforText, E.GetCenter().Y, true);
                            }
                        }
                        else
                        {
                            DbMapMeasureScheme DbMapMeasureScheme = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == ItemMap.Id && c.MapObjectId == WorkLayer.Layer.UserName + "_" + WorkLayer.SListPaintNodeObjects.Keys[i].ToString()).FirstOrDefault();
                            if (DbMapMeasureScheme != null && MeasureListTextParams.ContainsKey(DbMapMeasureScheme.MeasureSchemeId.Id))
                            {
                                int? LayerTextLevel = ((WorkLayer.SListNodeTextObjects.Where(it => it.Value == WorkLayer.SListPaintNodeObjects.Keys[i]).Count()) > 0) ? (int?)WorkLayer.SListNodeTextObjects.Where(it => it.Value == WorkLayer.SListPaintNodeObjects.Keys[i]).FirstOrDefault().Key : null;
                                if (LayerTextLevel != null && WorkLayer.SListNodeTextObjects.ContainsKey(LayerTextLevel.Value))
                                {
                                    int RowCount = MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None).Count();
                                    double NewXforText, NewYforText;
                                    CRSState.ConvertPoint(theStyle.TextHeight * RowCount * 0.65, 0, CRSStatePlan, out NewXforText, out NewYforText);
                                    try
                                    {
                                        Element ETemp = MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel.Value);
                                        if (ETemp.ElemStyle != theStyle)
                                        {
                                            WorkLayer.TempLayer.DeleteElement(LayerTextLevel.Value);
                                            WorkLayer.SListNodeTextObjects.Remove(LayerTextLevel.Value);
                                            LayerTextLevel = WorkLayer.TempLayer.AddText(E.GetCenter().X + NewXforText, E.GetCenter().Y, MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString(), theStyle);
                                            WorkLayer.SListNodeTextObjects.Add(LayerTextLevel.Value, WorkLayer.SListPaintNodeObjects.Keys[i]);
                                            ETemp = MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel.Value);
                                            ETemp.MoveToXY(E.GetCenter().X + NewXforText, E.GetCenter().Y, false);

                                        }
                                        if (!ETemp.ElemText.Equals(MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString()))
                                        {
                                            ETemp.ElemText = MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString();
                                            ETemp.MoveToXY(E.GetCenter().X + NewXforText, E.GetCenter().Y, false);
                                        }
                                    }
                                    catch
                                    {
                                        WorkLayer.SListNodeTextObjects.Remove(LayerTextLevel.Value);
                                        LayerTextLevel = WorkLayer.TempLayer.AddText(E.GetCenter().X + NewXforText, E.GetCenter().Y, MeasureListTextParams[DbMapMeasureScheme.MeasureSchemeId.Id].ToString(), theStyle);
                                        WorkLayer.SListNodeTextObjects.Add(LayerTextLevel.Value, WorkLayer.SListPaintNodeObjects.Keys[i]);
                                        MyZuluTools.GetElement(WorkLayer.TempLayer, LayerTextLevel.Value).MoveToXY(E.GetCenter().X + NewXforText, E.GetCenter().Y, false);
                                    }
                                
                                }

                            }
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Adds a circular element at a pixel position and returns its layer-qualified ID. The Node
        /// type uses the node layer; any other type goes to the measure-scheme layer. Returns an
        /// empty string when that layer is missing, null when AddContour gives -1, and null after
        /// showing the error message when something throws.
        /// </summary>
        public override string AddUzl(int X, int Y, TypeLevelEnum type, XPBaseObject dbObject)
        {
            WorkLayer WorkLayer;
            if (type == TypeLevelEnum.Node)
                WorkLayer = this.WorkLayers.GetNodeLayer();
            else
                WorkLayer = this.WorkLayers.GetMeasureSchemeLayer();

            if (WorkLayer == null) return "";
            try
            {
                double realX, realY, X1, Y1;
                CRS CRSM = WorkLayer.Layer.GetCRS();
                CRS CRSChange = axZuluMap.Map.Views.Active.GetCRS();
                // CRSCh is a plan-projection CRS in which the radius is laid out, so the circle's
                // size is measured in its units rather than the view's.
                CRS CRSCh = new CRSClass();
                CRSCh.ProjectionType = eProjectionType.eProjPlan;

                ElemStyle theStyle = new ElemStyleClass();
                theStyle.FillStyle = 2;
                theStyle.PatColor = 12632256;
                theStyle.LineStyle = 0;
                theStyle.BorderWidth = 2;
                theStyle.Transparency = 0;

                Contour theContour = new ContourClass();

                // The pixel becomes view coordinates, then plan coordinates, which serve as the
                // circle's center.
                axZuluMap.Map.Views.Active.GetRealXY(X, Y, out realX, out realY);

                CRSChange.ConvertPoint(realX, realY, CRSCh, out X1, out Y1);

                // Example: SizeUzl 10 gives radius 5, so the first top lies at the center's X plus
                // 5 and the center's Y.
                double radiusMap = SizeUzl / 2;
                // Tops are spaced 2π/90, four degrees, apart; the floating-point loop gives about
                // 90 tops, each converted back from plan to view coordinates.
                for (double k = 0.0; k < 2 * Math.PI; k = k + (2 * Math.PI / 90))
                {
                    double xtemp1 = radiusMap * Math.Cos(k) + X1;
                    double ytemp1 = radiusMap * Math.Sin(k) + Y1;
                    double tempx, tempy;
                    CRSCh.ConvertPoint(xtemp1, ytemp1, CRSChange, out tempx, out tempy);
                    theContour.AddPoint(tempx, tempy);
                }

                // The finished contour is taken from the view CRS into the work layer's CRS before
                // being stored.
                theContour = CRSChange.ConvertContour(theContour, CRSM, eContourType.zctSimple);
                int tempTo = WorkLayer.Layer.AddContour(theContour, theStyle, -1, -1);
                if (tempTo != -1)
                    return WorkLayer.Layer.UserName + "_" + tempTo.ToString();
                else
                    return null;
            }
            catch (Exception e)
            {
                XtraMessageBox.Show(Control, e.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds every element of the node layer and of the measure-scheme layer as a circle of
        /// the current SizeUzl around its existing center. Offsets are computed once per layer in
        /// plan units. Each element's center moves into plan coordinates, the offsets are added,
        /// each top is converted back to the layer CRS, and the contour is replaced. The map is
        /// redrawn once after both layers.
        /// </summary>
        public override void UpdateUzlSize()
        {
            WorkLayer WorkLayer = this.WorkLayers.GetNodeLayer();
            if (WorkLayer != null)
            {
                CRS CRSM = WorkLayer.Layer.GetCRS();
                CRS CRSChange = axZuluMap.Map.Views.Active.GetCRS();
                CRS CRSCh = new CRSClass();
                CRSCh.ProjectionType = eProjectionType.eProjPlan;
                // Dividing by 2d keeps the radius fractional: SizeUzl 7 gives 3.5.
                double radiusMap = SizeUzl / 2d;
                double limitTemp = (2 * Math.PI);
                double plusTemp = (2 * Math.PI / 90);
                // listX and listY hold matching offset pairs; index i of both gives one top,
                // starting at (radius, 0).
                List<double> listX = new List<double>();
                List<double> listY = new List<double>();
                for(double k = 0.0; k < limitTemp; k = k + plusTemp)
                {
                    listX.Add(radiusMap * Math.Cos(k));
                    listY.Add(radiusMap * Math.Sin(k));
                }

                // The enumerator advances with MoveNext at the end of each pass until IsEOF; each
                // element's contour is swapped without changing its ID.
                IZEnumElements izel = WorkLayer.Layer.EnumElements();
                izel.MoveFirst();
                while (!izel.IsEOF())
                {
                    Element E = MyZuluTools.GetElement(WorkLayer.Layer, izel.ElemID);
                    ZPoint Z = E.GetCenter();
                    Contour c = new ContourClass();
                    double tmpX, tmpY;
                    // The center goes from the layer CRS into plan coordinates, where the offsets
                    // are expressed.
                    CRSM.ConvertPoint(Z.X, Z.Y, CRSCh, out tmpX, out tmpY);
                    for (int i = 0; i < listX.Count; i++)
                    {
                        double X1 = listX[i] + tmpX;
                        double Y1 = listY[i] + tmpY;
                        CRSCh.ConvertPoint(X1, Y1, CRSM, out X1, out Y1);
                        c.AddPoint(X1, Y1);
                    }
                    E.SetContour(c);
                    izel.MoveNext();
                }
            }            
            // Same rebuild for the measure-scheme layer; it runs whether or not the node layer
            // existed.
            WorkLayer = this.WorkLayers.GetMeasureSchemeLayer();
            if (WorkLayer != null)
            {
                CRS CRSM = WorkLayer.Layer.GetCRS();
                CRS CRSChange = axZuluMap.Map.Views.Active.GetCRS();
                CRS CRSCh = new CRSClass();
                CRSCh.ProjectionType = eProjectionType.eProjPlan;
                double radiusMap = SizeUzl / 2d;
                double limitTemp = (2 * Math.PI);
                double plusTemp = (2 * Math.PI / 90);
                List<double> listX = new List<double>();
                List<double> listY = new List<double>();
                for (double k = 0.0; k < limitTemp; k = k + plusTemp)
                {
                    listX.Add(radiusMap * Math.Cos(k));
                    listY.Add(radiusMap * Math.Sin(k));
                }

                IZEnumElements izel = WorkLayer.Layer.EnumElements();
                izel.MoveFirst();
                while (!izel.IsEOF())
                {
                    Element E = MyZuluTools.GetElement(WorkLayer.Layer, izel.ElemID);
                    ZPoint Z = E.GetCenter();
                    Contour c = new ContourClass();
                    double tmpX, tmpY;
                    CRSM.ConvertPoint(Z.X, Z.Y, CRSCh, out tmpX, out tmpY);
                    for (int i = 0; i < listX.Count; i++)
                    {
                            double X1 = listX[i] + tmpX;
                            double Y1 = listY[i] + tmpY;
                            CRSCh.ConvertPoint(X1, Y1, CRSM, out X1, out Y1);
                            c.AddPoint(X1, Y1);
                    }
                    E.SetContour(c);
                    izel.MoveNext();
                }

            }
            
            axZuluMap.Redraw();
        }

        /// <summary>
        /// Adds a rectangle whose top-right corner is at the clicked point and whose size is half
        /// the visible view on the work layer of the given level, then opens it for editing. Returns
        /// its map ID, or "" on failure.
        /// </summary>
        public override string AddArea(int aX, int aY, int Level)
        {
            // An unknown level yields an empty string before any element is created.
            WorkLayer WorkLayer = this.WorkLayers[Level];
            if (WorkLayer == null) return "";
            ElemStyle theStyle;
            theStyle = new ElemStyleClass();
            theStyle.PatColor = 12632256;
            theStyle.BorderColor = 0;
            theStyle.BorderStyle = 0;
            theStyle.BorderWidth = 3;
            theStyle.FillStyle = 2;
            theStyle.Transparency = 30;

            // Ch1 is the view's CRS, in which the rectangle is built; Ch2 is the layer's, into
            // which it is converted.
            CRS Ch1 = axZuluMap.Map.Views.Active.GetCRS();
            CRS Ch2 = WorkLayer.Layer.GetCRS();
            ZRectangle r = new ZRectangleClass();
            r = axZuluMap.Map.Views.Active.GetBoundsRectangle();
            double x, y;
            axZuluMap.Map.Views.Active.GetRealXY(aX, aY, out x, out y);
            // w and h are half the visible width and height. Example: a view spanning X 0..1000
            // and Y 0..600 with a click at (800, 100) gives w 500 and h 300, so the tops are (800,
            // 100), (800, 400), (300, 400) and (300, 100).
            double w = (r.Xmax - r.Xmin) / 2;
            double h = (r.Ymax - r.Ymin) / 2;

            Contour c = new ContourClass();
            c.AddPoint(x, y);
            c.AddPoint(x, y + h);
            c.AddPoint(x - w, y + h);
            c.AddPoint(x - w, y);

            c = Ch1.ConvertContour(c, Ch2, eContourType.zctSimple);
            int _id = WorkLayer.Layer.AddContour(c, theStyle, -1, -1);
            if (_id != -1)
            {
                String LocalID = WorkLayer.Layer.UserName + "_" + _id.ToString();
                // The new ID is handed to EditObject before being returned.
                EditObject(LocalID);
                return LocalID;
            }
            else return "";
        }

        /// <summary>
        /// Same rectangle as the level-index overload, but the level is chosen by DbMapLevel and
        /// must be of Zone type; any other type, or no matching work layer, returns an empty string
        /// without adding anything.
        /// </summary>
        public override string AddArea(int aX, int aY, DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = this.WorkLayers[itemMapLevel];
            if (WorkLayer == null || WorkLayer.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Zone) return "";
            ElemStyle theStyle;
            theStyle = new ElemStyleClass();
            theStyle.PatColor = 12632256;
            theStyle.BorderColor = 0;
            theStyle.BorderStyle = 0;
            theStyle.BorderWidth = 3;
            theStyle.FillStyle = 2;
            theStyle.Transparency = 30;

            CRS Ch1 = axZuluMap.Map.Views.Active.GetCRS();
            CRS Ch2 = WorkLayer.Layer.GetCRS();
            ZRectangle r = new ZRectangleClass();
            r = axZuluMap.Map.Views.Active.GetBoundsRectangle();
            double x, y;
            axZuluMap.Map.Views.Active.GetRealXY(aX, aY, out x, out y);
            double w = (r.Xmax - r.Xmin) / 2;
            double h = (r.Ymax - r.Ymin) / 2;

            Contour c = new ContourClass();
            c.AddPoint(x, y);
            c.AddPoint(x, y + h);
            c.AddPoint(x - w, y + h);
            c.AddPoint(x - w, y);

            c = Ch1.ConvertContour(c, Ch2, eContourType.zctSimple);
            int _id = WorkLayer.Layer.AddContour(c, theStyle, -1, -1);
            if (_id != -1)
            {
                String LocalID = WorkLayer.Layer.UserName + "_" + _id.ToString();
                EditObject(LocalID);
                return LocalID;
            }
            else return "";
        }

        /// <summary>
        /// Fills the square layer with a grid of cells, one per view-sized step across a chosen
        /// extent. In Edit mode the cells go to the stored layer under a cancellable progress form,
        /// and the extent and cell size are saved into FMapObjectParams. Otherwise those saved
        /// values rebuild the grid on TempLayer, whose cells are registered in
        /// SListPaintNodeObjects. When a saved value is zero, the map or view bounds are used
        /// instead.
        /// </summary>
        public override void AddSquares()
        {
            WorkLayer WorkLayer = this.WorkLayers.GetSquareLayer();
            if (WorkLayer == null) return;
            FormPrBar FormPrBar = null;
            try
            {
                ZRectangle Rect = null, Rect1 = new ZRectangleClass();
                // Edit mode takes the extent from FMapObjectParams, or the whole map bounds when
                // Xmax is zero, and saves it as the Square bounds that the non-edit path reads
                // back.
                if (FMapMode == MapMode.Edit)
                {
                    FormPrBar = new FormPrBar();
                    WorkLayer.Layer.StartSequentialWriteMode();
                    if (FMapObjectParams.Xmax == 0)
                        Rect = axZuluMap.Map.GetBoundsRectangle();
                    else
                    {
                        Rect = new ZRectangleClass();
                        Rect.SetRectangle(FMapObjectParams.Xmin, FMapObjectParams.Ymin, FMapObjectParams.Xmax, FMapObjectParams.Ymax);
                    }
                    FMapObjectParams.SquareXmin = Rect.Xmin;
                    FMapObjectParams.SquareXmax = Rect.Xmax;
                    FMapObjectParams.SquareYmin = Rect.Ymin;
                    FMapObjectParams.SquareYmax = Rect.Ymax;
                }
                else
                {
                    // Outside Edit the saved Square bounds are used unless SquareXmax is zero, in
                    // which case the map bounds are taken.
                    if (FMapObjectParams.SquareXmax == 0)
                       Rect = axZuluMap.Map.GetBoundsRectangle();
                    else
                    {
                        Rect = new ZRectangleClass();
                        Rect.SetRectangle(FMapObjectParams.SquareXmin, FMapObjectParams.SquareYmin, FMapObjectParams.SquareXmax, FMapObjectParams.SquareYmax);
                    }
                }
                double dX, dY;

                // dX and dY count how many view widths and heights fit across the extent, and Edit
                // mode saves the current view size as the cell size. Example: an extent 10000 wide
                // and a view 2500 wide give dX 4.
                if (FMapMode == MapMode.Edit)
                {
                    Rect1 = axZuluMap.Map.Views.Active.GetBoundsRectangle();
                    dX = (Rect.Xmax - Rect.Xmin) / (Rect1.Xmax - Rect1.Xmin);
                    dY = (Rect.Ymax - Rect.Ymin) / (Rect1.Ymax - Rect1.Ymin);
                    FMapObjectParams.SquareWidth = Rect1.Xmax - Rect1.Xmin;
                    FMapObjectParams.SquareHeight = Rect1.Ymax - Rect1.Ymin;
                }
                else if (FMapObjectParams.SquareWidth == 0 || FMapObjectParams.SquareHeight == 0)
                {
                    Rect1 = axZuluMap.Map.Views.Active.GetBoundsRectangle();
                    dX = (Rect.Xmax - Rect.Xmin) / (Rect1.Xmax - Rect1.Xmin);
                    dY = (Rect.Ymax - Rect.Ymin) / (Rect1.Ymax - Rect1.Ymin);
                }
                else
                {
                    // With a saved cell size the counts are derived from it rather than from the
                    // present view, so the grid matches the one built in Edit mode.
                    dX = (Rect.Xmax - Rect.Xmin) / FMapObjectParams.SquareWidth;
                    dY = (Rect.Ymax - Rect.Ymin) / FMapObjectParams.SquareHeight;
                }

                if (FMapMode == MapMode.Edit)
                {
                    FormPrBar.Text = "Создание сетки...";
                    FormPrBar.MinValue = 0;
                    // The progress maximum rounds each count down and adds one: dX 4 and dY 2.5
                    // give 5 × 3 = 15 steps.
                    FormPrBar.MaxValue = ((int)dX + 1) * ((int)dY + 1);
                    FormPrBar.Show(axZuluMap);
                }
                // W and H come back to the cell size itself, the extent divided by its count,
                // which equals the view or saved width and height.
                double W = (Rect.Xmax - Rect.Xmin) / dX;
                double H = (Rect.Ymax - Rect.Ymin) / dY;
                ElemStyle theStyle;
                theStyle = new ElemStyleClass();
                int pcolor = GetColor(1);
                theStyle.PatColor = pcolor;
                theStyle.BorderColor = 0;
                theStyle.BorderStyle = 0;
                theStyle.BorderWidth = 1;
                    if (FMapMode == MapMode.Edit)
                        theStyle.FillStyle = 0;
                    else
                    {
                        theStyle.FillStyle = 0;
                        // Outside Edit the temp layer is taken off the map while its cells are
                        // added, and it is put back in the finally block.
                        axZuluMap.Map.Layers.Remove(WorkLayer.TempLayer);
                        WorkLayer.Layer.StartSequentialWriteMode();
                    }

                theStyle.Transparency = 30;
                Contour C;
                CRS Ch1 = axZuluMap.Map.Views.Active.GetCRS();
                CRS Ch2 = WorkLayer.Layer.GetCRS();

                int id = 0;
                // Columns and rows step from the minimum while below the maximum, so a fractional
                // count adds a last cell that reaches past the extent. Example: extent 0..10000
                // with W 3000 gives cells starting at 0, 3000, 6000 and 9000, the last ending at
                // 12000.
                for (double x = Rect.Xmin; x < Rect.Xmax; x = x + W)
                    for (double y = Rect.Ymin; y < Rect.Ymax; y = y + H)
                    {
                        C = new ContourClass();

                        C.AddPoint(x, y);
                        C.AddPoint(x + W, y);
                        C.AddPoint(x + W, y + H);
                        C.AddPoint(x, y + H);
                        // Each cell is built in the view CRS and converted to the layer's CRS
                        // before being added.
                        C = Ch1.ConvertContour(C, Ch2, eContourType.zctSimple);
                        if (FMapMode == MapMode.Edit)
                            WorkLayer.Layer.AddContour(C, theStyle, -1, -1);
                        else
                        {
                            int _id = WorkLayer.TempLayer.AddContour(C, theStyle, -1, -1);
                            // The temp cell's element ID becomes its key in SListPaintNodeObjects,
                            // so later lookups on that list find it.
                            WorkLayer.SListPaintNodeObjects.Add(_id, new MapPaintObject(_id, MyColor.CountLevel));
                        }
                        if (FMapMode == MapMode.Edit)
                        {
                            id++;
                            FormPrBar.Value = id;
                            // Cancelling returns at once; the finally block then removes the cells
                            // already written through RemoveSquares.
                            if (FormPrBar.cancel) return;
                        }
                    }
            }
            finally
            {
                // In Edit mode the progress form is closed, sequential writing finished, a
                // cancelled grid removed and the map redrawn; otherwise sequential writing on the
                // stored layer is finished and TempLayer rejoins the map.
                if (FMapMode == MapMode.Edit)
                {
                    FormPrBar.CloseNow();
                    WorkLayer.Layer.FinishSequentialWriteMode();
                    if (FormPrBar.cancel) RemoveSquares();
                    axZuluMap.Redraw();
                }
                else
                {
                    WorkLayer.Layer.FinishSequentialWriteMode();
                    axZuluMap.Map.Layers.Add(WorkLayer.TempLayer);
                }
            }
        }

        /// <summary>
        /// Returns the layer-qualified ID of the grid cell holding a State or Tube object. The
        /// object's position comes from its stored element and goes from its layer's CRS through
        /// the view CRS into the square layer's CRS, then is hit-tested on the square TempLayer.
        /// The result uses the square's stored layer UserName. An unresolved ID, another level
        /// type, no hit or an exception give an empty string.
        /// </summary>
        public override string FindSquare(String ID)
        {
            WorkLayer WorkLayerSquare = this.WorkLayers.GetSquareLayer();
            if (WorkLayerSquare == null) return "";

            WorkLayer LayersBindPair = null;
            long localID;
            
            if (GetLocalID(ID, out LayersBindPair, out localID))
            {
                if (LayersBindPair.itemMapLevel.TypeLevel != (int)TypeLevelEnum.State && 
                    LayersBindPair.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Tube) return "";
                if (LayersBindPair.TempLayer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    Element E = MyZuluTools.GetElement(LayersBindPair.Layer, (int)localID);
                    CRS CRS1 = LayersBindPair.Layer.GetCRS();
                    CRS CRS2 = WorkLayerSquare.Layer.GetCRS();
                    CRS CRS3 = axZuluMap.Map.Views.Active.GetCRS();

                    double X, Y;
                    E.GetXY(out X, out Y);
                    CRS1.ConvertPoint(X, Y, CRS3, out X, out Y);
                    CRS3.ConvertPoint(X, Y, CRS2, out X, out Y);
                    int idSquare = WorkLayerSquare.TempLayer.ElemIDByXY(X, Y);
                    if (idSquare != -1)
                    {
                        return WorkLayerSquare.Layer.UserName + "_" + idSquare.ToString();
                    }
                }
                catch { return ""; }
            }
            return "";
        }

        /// <summary>
        /// A zero Xmax means no saved extent, so the full map extents are drawn; otherwise the view
        /// fits a four-top contour over the saved Xmin..Xmax and Ymin..Ymax.
        /// </summary>
        public override void ZoomToArea()
        {
            if (FMapObjectParams.Xmax == 0)
                axZuluMap.DrawInMapExtents();
            else
            {
                Contour c = new ContourClass();
                c.AddPoint(FMapObjectParams.Xmax, FMapObjectParams.Ymin);
                c.AddPoint(FMapObjectParams.Xmax, FMapObjectParams.Ymax);
                c.AddPoint(FMapObjectParams.Xmin, FMapObjectParams.Ymax);
                c.AddPoint(FMapObjectParams.Xmin, FMapObjectParams.Ymin);
                axZuluMap.DrawInContourExtents(c);
            }
        }

        /// <summary>
        /// Zooms to the grid cell holding a State or Tube object, centers on the object and calls
        /// AddFlag with its element ID. The center comes from the painted copy on TempLayer. With
        /// no square layer, or no cell under the center, it falls back to ZoomToObject with scale
        /// 3000, and Level becomes 0 either way. Returns false when the ID does not resolve, the
        /// type is wrong or a step throws.
        /// </summary>
        public override bool ZoomToSq(String ID)
        {
            WorkLayer LayersBindPair = null;
            long localID;
            bool isZoomToSq;
            if (GetLocalID(ID, out LayersBindPair, out localID))
            {
                if (LayersBindPair.itemMapLevel.TypeLevel != (int)TypeLevelEnum.State &&
                    LayersBindPair.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Tube) return false;
                if (LayersBindPair.Layer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    Element E = MyZuluTools.GetElement(LayersBindPair.TempLayer, (int)localID);
                    int idSquare = -1;
                    double X1 = 0, Y1 = 0;
                    WorkLayer WorkLayerSquare = this.WorkLayers.GetSquareLayer();
                    if (WorkLayerSquare != null)
                    {
                        CRS CRS1 = LayersBindPair.TempLayer.GetCRS();
                        CRS CRS2 = WorkLayerSquare.TempLayer.GetCRS();
                        CRS CRS3 = axZuluMap.Map.Views.Active.GetCRS();

                        // X1, Y1 first hold the center in the square layer's CRS for the hit test,
                        // then are overwritten with the center in the view CRS for recentering.
                        CRS1.ConvertPoint(E.GetCenter().X, E.GetCenter().Y, CRS2, out X1, out Y1);

                        idSquare = WorkLayerSquare.TempLayer.ElemIDByXY(X1, Y1);

                        CRS1.ConvertPoint(E.GetCenter().X, E.GetCenter().Y, CRS3, out X1, out Y1);
                    }
                    if (idSquare != -1)
                    {
                        Level = 0;
                        // The view is fitted to the cell's extents before MapX and MapY are set,
                        // so the object ends up centered inside that zoom.
                        axZuluMap.DrawInElementExtents(WorkLayerSquare.TempLayer, idSquare);

                        axZuluMap.MapX = X1;
                        axZuluMap.MapY = Y1;
                    }
                    else
                    {
                        Level = 0;
                        ZoomToObject(ID, 3000);
                    }
                    AddFlag((int)localID);
                    isZoomToSq = true;
                }
                catch { isZoomToSq = false; }
            }
            else return false;
            return isZoomToSq;
        }

        /// <summary>
        /// Fits the view to a rectangle around a State or Tube object whose area grows with the
        /// object's own area and with Scale, then centers on the object. The rectangle's side ratio
        /// equals the control's height over width. In Edit mode Level also switches to that
        /// object's work layer. The guard throws before the try; failures inside it return false.
        /// </summary>
        public override bool ZoomToObject(String ID, double Scale)
        {
            WorkLayer LayersBindPair = null;
            long localID;
            if (GetLocalID(ID, out LayersBindPair, out localID))
            {
                if (LayersBindPair.Layer.Elements.Count != -1) throw new Exception("Доступ к элементам слоя не по ключу");
                try
                {
                    if (LayersBindPair.itemMapLevel.TypeLevel != (int)TypeLevelEnum.State &&
                        LayersBindPair.itemMapLevel.TypeLevel != (int)TypeLevelEnum.Tube) return false;

                    Element E = MyZuluTools.GetElement(LayersBindPair.Layer, (int)localID);
                    CRS Ch1 = axZuluMap.Map.Views.Active.GetCRS();
                    CRS CRSL = new CRSClass();
                    CRSL.ProjectionType = eProjectionType.eProjPlan;
                    CRS Ch2 = LayersBindPair.Layer.GetCRS();
                    double x1, y1;
                    E.GetXY(out x1, out y1);
                    double X, Y;
                    Ch2.ConvertPoint(x1, y1, CRSL, out X, out Y);
                    // S1 is the object's Cartesian area times Scale times 100000000. With r =
                    // height / width, l = √(r·S1) and w = l / r, so l·w = S1 and l / w = r.
                    // Example: S1 1200000 in an 800-wide, 600-high control gives r 0.75, l ≈ 948.7
                    // and w ≈ 1264.9.
                    double S1 = E.CalcArea(Ch2, eMeasureType.eMeasureTypeCartesian) * Scale * 100000000;
                    double r = ((double)axZuluMap.Height / (double)axZuluMap.Width);
                    double l = Math.Sqrt(r * S1);
                    double w = l / r;
                    Contour c = new ContourClass();
                    double X1, Y1;
                    // The corners are laid out around the object in plan coordinates, l across X
                    // and w across Y, and each is converted into the view CRS.
                    CRSL.ConvertPoint(X + l / 2, Y - w / 2, Ch1, out X1, out Y1);
                    c.AddPoint(X1, Y1);
                    CRSL.ConvertPoint(X + l / 2, Y + w / 2, Ch1, out X1, out Y1);
                    c.AddPoint(X1, Y1);
                    CRSL.ConvertPoint(X - l / 2, Y + w / 2, Ch1, out X1, out Y1);
                    c.AddPoint(X1, Y1);
                    CRSL.ConvertPoint(X - l / 2, Y - w / 2, Ch1, out X1, out Y1);
                    c.AddPoint(X1, Y1);
                    axZuluMap.DrawInContourExtents(c);
                    // X and Y are reused for the object's point in the view CRS, which becomes the
                    // map center after the zoom.
                    Ch2.ConvertPoint(x1, y1, Ch1, out X, out Y);
                    axZuluMap.MapX = X;
                    axZuluMap.MapY = Y;
                    if (FMapMode == MapMode.Edit)
                        this.Level = WorkLayers.IndexOf(LayersBindPair);
                    return true;
                }
                catch { return false; }
            }
            else return false;
        }

        /// <summary>
        /// Steps one level deeper. With no work layer at Level it shows the whole area and resets
        /// LevelInvert. When a level two steps down exists, it looks for an object of that level
        /// under the control's center pixel, zooms to it if found, and increments Level; when only
        /// the next level exists it just increments. Example: with 4 work layers, Level 1 searches
        /// level 3 and becomes 2.
        /// </summary>
        public override void ZoomUp()
        {
            if (!WorkLayers.Exist(Level))
            {
                ZoomToArea();
                LevelInvert = 0;
                return;
            }
            int X = axZuluMap.Width / 2;
            int Y = axZuluMap.Height / 2;
            
            if (Level + 2 < this.WorkLayers.Count)
            {
                String ObjID = FindObjectsByPoint(X, Y, this.WorkLayers[Level + 2].itemMapLevel);
                if (ObjID != "")
                {
                    ZoomToObject(ObjID);
                }
                Level++;
            }
            else if (Level + 1 < this.WorkLayers.Count)
            {
                Level++;
            }
        }

        /// <summary>
        /// Hit-tests a pixel on the stored layer of the work layer at index Level: pixel to view
        /// coordinates, then to the layer's CRS. Returns the layer-qualified ID, or an empty string
        /// when the level is missing or nothing is hit.
        /// </summary>
        public override String FindObjectsByPoint(int aX, int aY, int Level)
        {
            WorkLayer WorkLayer = this.WorkLayers[Level];
            if (WorkLayer == null) return "";
            double realX, realY;
            CRS CRSh = axZuluMap.Map.Views.Active.GetCRS();
            CRS CRSL = WorkLayer.Layer.GetCRS();
            axZuluMap.Map.Views.Active.GetRealXY(aX, aY, out realX, out realY);
            CRSh.ConvertPoint(realX, realY, CRSL, out realX, out realY);
            long localID = WorkLayer.Layer.ElemIDByXY(realX, realY);
            if (localID == -1) return "";
            else
                return WorkLayer.Layer.UserName + "_" + localID.ToString();
        }

        /// <summary>
        /// Same search with the work layer chosen by its DbMapLevel; ZoomUp uses this form.
        /// </summary>
        public override String FindObjectsByPoint(int aX, int aY, DbMapLevel itemMapLevel)
        {
            WorkLayer WorkLayer = this.WorkLayers[itemMapLevel];
            if (WorkLayer == null) return "";
            double realX, realY;
            CRS CRSh = axZuluMap.Map.Views.Active.GetCRS();
            CRS CRSL = WorkLayer.Layer.GetCRS();
            axZuluMap.Map.Views.Active.GetRealXY(aX, aY, out realX, out realY);
            CRSh.ConvertPoint(realX, realY, CRSL, out realX, out realY);
            long localID = WorkLayer.Layer.ElemIDByXY(realX, realY);
            if (localID == -1) return "";
            else
                return WorkLayer.Layer.UserName + "_" + localID.ToString();
        }

        /// <summary>
        /// Lets callers work in layer coordinates. The contour and point are converted from the
        /// current work layer's CRS into a newly created CRSClass with default settings, and the
        /// base search runs there. Only the returned realX and realY are converted back; TopNum and
        /// isPoint stay as found. Returns null when there is no work layer for Level or the base
        /// returns null.
        /// </summary>
        protected override ContourInfo GetContourInfo(Contour C, double realX, double realY)
        {
            WorkLayer W = this.WorkLayers[Level];
            if (W == null) return null;
            CRS Ch1 = W.Layer.GetCRS();
            CRS Ch2 = new CRSClass();
            C = Ch1.ConvertContour(C, Ch2, eContourType.zctSimple);
            Ch1.ConvertPoint(realX, realY, Ch2, out realX, out realY);
            ContourInfo item = base.GetContourInfo(C, realX, realY);
            if (item != null)
            { 
                Ch2.ConvertPoint(item.realX, item.realY, Ch1, out item.realX, out item.realY);
            }
            return item;            
        }

        /// <summary>
        /// Turns a pixel position into L's coordinates: pixel to the active view's real coordinates
        /// with GetRealXY, then view CRS to L's CRS. Each call returns a new ZPoint.
        /// </summary>
        private ZPoint GetPointLayer(Layer L, int X, int Y)
        {
            ZPoint theretPoint = new ZPointClass();
            CRS CH1 = axZuluMap.Map.Views.Active.GetCRS();
            double realX, realY;
            CRS CH2 = L.GetCRS();
            axZuluMap.Map.Views.Active.GetRealXY(X, Y, out realX, out realY);
            CH1.ConvertPoint(realX, realY, CH2, out realX, out realY);
            theretPoint.SetPoint(realX, realY);
            return theretPoint;
        }
    }
}
