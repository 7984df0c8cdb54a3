/*
 * Builds a polyline on the game board out of sprites: either a player line or a faint gray
 * tutorial line, each kept in its own point list. Each addPoint appends a TPoint and calls
 * updateLines. updateLines removes the previous end cap, merges consecutive segments whose angles
 * differ by less than accuracy into one straight run, and places a line sprite per run plus a knot
 * sprite at each turn, chosen by the turn angle. Every sprite is stored on a TPoint, so
 * clearPoints destroys them by trimming points from the end, and getFigureType classifies the
 * player line from its knots.
 */
using UnityEngine;
using System.Collections.Generic;


public class PolyLine {
    /// <summary>
    /// Maps each knot kind to the prototype name passed to OT.CreateObject; addPoint does nothing
    /// while it is null, and the Line entry must exist because unmatched kinds fall back to it.
    /// </summary>
    public Dictionary<LineKnotType, string> lineKnotTypeID;
    /// <summary>
    /// Begin and End cap the two ends, Corner45/90/135 mark turns, and MaxKnotType means no corner
    /// kind matched.
    /// </summary>
    public enum LineKnotType{
        Begin,
        End,
        Corner,
        Corner45,
        Corner90,
        Corner135,
        Line,
        
        MaxKnotType,
    };
    
    /// <summary>
    /// In grid mode angles snap to eight directions and segments are trimmed around knots;
    /// otherwise angles are free and segments run point to point.
    /// </summary>
    private bool useGrid;
    private List<TPoint> points = new List<TPoint>();
    private List<TPoint> pointsTut = new List<TPoint>();
    private float tutorialLineAlpha = 0.3f;
    /// <summary>
    /// Base sprite depth: segments use dept, knots dept - 1, tutorial segments dept - 1 and
    /// tutorial knots dept - 2.
    /// </summary>
    public int dept = 10;
    private int baseLineCorrectAngle = 90;//isometric angle
    /// <summary>
    /// Tolerance used both in degrees when comparing angles and in world units when deciding two
    /// coordinates are level.
    /// </summary>
    private float accuracy = 2.0f;
    /// <summary>
    /// Per-end trim unit for grid-mode segments, scaled by the corner widths in getLinePosWidth.
    /// </summary>
    private float knotSize = 8f;
    
    public Color lineColor = Color.white;

    /// <summary>
    /// One vertex: line is the segment sprite that ends at this point and knot the sprite drawn on
    /// it, both destroyed by clear().
    /// </summary>
    private class TPoint {
        public OTSprite line;
        public OTSprite knot;
        public Vector2 point = new Vector2(0, 0);
        /// <summary>
        /// Read by getFigureType; only meaningful while knot is not null.
        /// </summary>
        public LineKnotType knotAngle = LineKnotType.Line;
            
        public TPoint(Vector2 pPoint) {
            point = pPoint;    
            line = null;
            knot = null;
        }     
        
        public void clear() {
            if (line != null) {
                OT.DestroyObject(line);
                line = null;
            }
            if (knot != null) {
                OT.DestroyObject(knot);
                knot = null;
            }
        }
    };
        
    public PolyLine(Dictionary<LineKnotType, string> _lineKnotTypeID, bool _useGrid){
        lineKnotTypeID = _lineKnotTypeID;
        useGrid = _useGrid;
    }
    
    public void setBaseAngle(int angle) {
        baseLineCorrectAngle = angle;
    }
    
    public void setIDs(Dictionary<LineKnotType, string> _lineKnotTypeID) {
        lineKnotTypeID = _lineKnotTypeID;
    }
    
    /// <summary>
    /// Only the tail of the chosen list is recomputed, so points must arrive in drawing order.
    /// </summary>
    public void addPoint(Vector2 point, bool tutorial = false) {
        if (lineKnotTypeID == null) {
            return;   
        }
        TPoint newPoint = new TPoint(point);
        if (tutorial) {
            pointsTut.Add(newPoint);   
        } else {
            points.Add(newPoint);
        }
        updateLines(tutorial);
    }
    
    /// <summary>
    /// Removes points from the end until pFrom remain, destroying their sprites; pFrom 2 on five
    /// points keeps the first two, and a pFrom at or above the count removes nothing.
    /// </summary>
    public void clearPoints(int pFrom = 0, bool tutorial = false) {
        if (pFrom < 0) {
            pFrom = 0;
        }
        List<TPoint> pPoints = null;
        if (tutorial) {
            pPoints = pointsTut;
        } else {
            pPoints = points;
        }
        while (pPoints.Count > pFrom) {
            pPoints[pPoints.Count - 1].clear();
            pPoints.RemoveAt(pPoints.Count - 1);
        }
    }
 
    private void addKnot(TPoint point, float angle, LineKnotType knotType, bool flip, bool tutorial) {
        // Kinds with no matching corner or no prototype are drawn with the plain Line sprite.
        if (knotType == LineKnotType.MaxKnotType || !lineKnotTypeID.ContainsKey(knotType)) {
            knotType = LineKnotType.Line;
        }
        string spriteName = lineKnotTypeID[knotType];
        OTSprite sprite = createSprite(spriteName);
        if (sprite == null) {
            return;   
        }
        sprite.position = point.point;
        sprite.depth = dept - 1;
        sprite.rotation = angle;  
        sprite.flipVertical = flip;
        if (tutorial) {
            sprite.alpha = tutorialLineAlpha;
            sprite.depth = dept - 2;
            sprite.tintColor = Color.gray;    
        }
        point.knot = sprite; 
        point.knotAngle = knotType;
    }

    /// <summary>
    /// Redraws only from the last surviving knot onward: the old End cap and the segment into the
    /// second-to-last point are destroyed, then runs and corners are rebuilt up to the new last
    /// point, which gets a fresh End cap.
    /// </summary>
    private void updateLines(bool tutorial = false) {
        List<TPoint> pPoints = null;
        if (tutorial) {
            pPoints = pointsTut;
        } else {
            pPoints = points;
        }
        if (pPoints.Count < 2) {
            return;   
        }
        
        pPoints[pPoints.Count - 2].clear();
        
        // Walks back to the last point that still has a knot (the newest corner or Begin), falling
        // back to index 0.
        int startLine = pPoints.Count - 2;
        for ( ; startLine > 0; startLine--) {
            if (pPoints[startLine].knot != null) {
                break;
            }
        }
        float lineAngle = 0;
        // Seeds lineAngle with the direction arriving at startLine so the first turn measured
        // there is correct.
        if (startLine > 0) {
            lineAngle =  getLineAngle(pPoints[startLine - 1].point, pPoints[startLine].point);
        }
        float prevAngle = 0;
        float lastMargin = 0;
    
        int knotStart = startLine, knotEnd = startLine;
        int lstart = startLine, lend = startLine;
        // Each pass covers one straight run from i to lend; the previous run (knotStart to
        // knotEnd) is drawn once the turn at its end is known.
        for (int i = startLine; i < pPoints.Count - 1; i = lend) {
            lend = i + 1;
            prevAngle = lineAngle;
            lineAngle = getLineAngle(pPoints[i].point, pPoints[lend].point);
            
/** merge knots    */    
            for (int j = lend; j < pPoints.Count - 1; j++) {
                // Extends the run while following segments stay within accuracy degrees of its
                // direction, so collinear points get no knot.
                float ang = getLineAngle(pPoints[j].point, pPoints[j + 1].point);
                if (Mathf.Abs(ang - lineAngle) < accuracy) {
                    lend = j + 1;
                } else {
                    break;
                }
            }
/** merge knots    */         
            if (i == 0) {
                // Begin is placed only on a fresh line; a knot already on point 0 is kept.
                if (pPoints[startLine].knot == null) {
                    addKnot(pPoints[i], lineAngle, LineKnotType.Begin, false, tutorial);        
                }
            } else {
                // prevAngle180 is the reversed incoming direction, so curAngle is the angle
                // between the two arms: east (0) then north (90) gives 180 and 90, a Corner90.
                float prevAngle180 = (prevAngle + 180) % 360;
                float curAngle = Mathf.Abs(lineAngle - prevAngle180);
                // On the first pass after a kept knot, knotStart equals knotEnd, so addLine sees
                // zero length and draws nothing.
                addLine(pPoints[knotStart], pPoints[knotEnd], lastMargin, prevAngle, curAngle, tutorial);
                LineKnotType lineKnotType = getKnotAngleType(curAngle);
                // ang picks the side the corner opens to: east then north gives 90 + 360 - 180 =
                // 270, so the knot is flipped; east then south gives 90 and no flip.
                float ang = (prevAngle180 < lineAngle) ? curAngle : lineAngle + 360 - prevAngle180;
                if ((i > startLine) || pPoints[startLine].knot == null) {
                    addKnot(pPoints[knotEnd], prevAngle180, lineKnotType, (ang > 180), tutorial);
                }
                // The turn becomes the start angle of the next run so its segment is trimmed for
                // this knot.
                lastMargin = curAngle;
                prevAngle = lineAngle;
            }
            knotStart = i;
            knotEnd = lend;
        }
        // After the loop knotEnd is the last point, so the final run has no end corner and is
        // capped with End.
        addLine(pPoints[knotStart], pPoints[knotEnd], lastMargin, lineAngle, 0, tutorial);
        addKnot(pPoints[knotEnd], lineAngle, LineKnotType.End, false, tutorial);    
    }
        
    /// <summary>
    /// Treats 45/315, 90/270 and 135/225 alike; anything else returns MaxKnotType, which addKnot
    /// draws as Line.
    /// </summary>
    private LineKnotType getKnotAngleType(float angle) {
        if (Mathf.Abs(angle - 45) < accuracy || Mathf.Abs(angle - 315) < accuracy) {
            return LineKnotType.Corner45;   
        } else if (Mathf.Abs(angle - 90) < accuracy || Mathf.Abs(angle - 270) < accuracy) {
            return LineKnotType.Corner90;   
        } else if (Mathf.Abs(angle - 135) < accuracy || Mathf.Abs(angle - 225) < accuracy) {
            return LineKnotType.Corner135;   
        }
        return LineKnotType.MaxKnotType; 
    }
    
    /// <summary>
    /// Stores the segment on endLine so clearing that point removes it; returns the truncated
    /// length, or 0 when the points are under one unit apart or no sprite could be made.
    /// </summary>
    private int addLine(TPoint startLine, TPoint endLine, float angleStart, float angleLine, float angleEnd, bool tutorial) {
        int len = (int)Vector2.Distance(endLine.point, startLine.point);
        if (len == 0) {
            return 0;   
        }
        OTSprite sprite = createSprite(lineKnotTypeID[LineKnotType.Line]);
        if (sprite == null) {
            return 0;
        }
        // x and y shift the segment away from the start knot; z is the total length cut off for
        // both knots.
        Vector3 linePos = getLinePosWidth(angleStart, angleLine, angleEnd);
        sprite.position = new Vector2(startLine.point.x + linePos.x, startLine.point.y + linePos.y);
        sprite.depth = dept;
        sprite.size = new Vector2(len - linePos.z, sprite.size.y);
        sprite.rotation = angleLine;
        
        if (tutorial) {
            sprite.alpha = tutorialLineAlpha;
            sprite.depth = dept - 1;
            sprite.tintColor = Color.gray;    
        }
        endLine.line = sprite;
        return len;    
    }

    /// <summary>
    /// Only grid mode trims; free mode returns a zero vector. A horizontal run with plain ends has
    /// wStart = wEnd = 1, so z = 16 and x = 8: a 100-unit segment is shifted by 8 and sized 84.
    /// </summary>
    private Vector3 getLinePosWidth(float angleStart, float angleLine, float angleEnd) {
        Vector3 pos = new Vector3(0, 0, 0); //position + size
        float baseWidth = 2;
        float correctWidth = 2;
        
        float width = 0;
        float wStart = 1, wEnd = 1;
        float angleWidth = 0;
        
        if (useGrid) {
            // Diagonals divide the start offset by sqrt(2), so at 45 degrees x and y are each
            // about 5.66 for w = 8, still 8 along the line.
            if (Mathf.Abs(angleLine - 45) < accuracy || Mathf.Abs(angleLine - 135) < accuracy || Mathf.Abs(angleLine - 225) < accuracy || Mathf.Abs(angleLine - 315) < accuracy) {
                angleWidth = Mathf.Sqrt(2);
                width = correctWidth;
            } else {
                angleWidth = 1;
                width = baseWidth;
            }
            // A 45-degree corner widens that end's gap to width + 0.4, 2.4 knot sizes.
            if (Mathf.Abs(angleStart - 45) < accuracy || Mathf.Abs(angleStart - 315) < accuracy) {
                wStart =  width + 0.4f;
            }
            if (Mathf.Abs(angleEnd - 45) < accuracy || Mathf.Abs(angleEnd - 315) < accuracy) {
                wEnd =  width + 0.4f;
            }
            
            pos.z = knotSize * wStart + knotSize * wEnd;
            float w = knotSize * wStart / angleWidth;
            
            if (Mathf.Abs(angleLine) < accuracy) {
                pos.x = w;
                
            } else if (Mathf.Abs(angleLine - 180) < accuracy) {
                pos.x = -w;
                
            } else if (Mathf.Abs(angleLine - 90) < accuracy) {
                pos.y = w;
                
            } else if (Mathf.Abs(angleLine - 270) < accuracy) {
                pos.y = -w;
                
            } else if (Mathf.Abs(angleLine - 45) < accuracy) {
                pos.x = w;pos.y = w;
                
            } else if (Mathf.Abs(angleLine - 135) < accuracy) {
                pos.x = -w;pos.y = w;
                
            } else if (Mathf.Abs(angleLine - 225) < accuracy) {
                pos.x = -w;pos.y = -w;
                
            } else if (Mathf.Abs(angleLine - 315) < accuracy) {
                pos.x = w;pos.y = -w;
            }
        }
        return pos;
    }
    
    /// <summary>
    /// Grid mode snaps to eight directions, treating coordinates within accuracy as level. Free
    /// mode adds baseLineCorrectAngle to atan2 of the negated x step and the y step, so with 90 a
    /// step right gives 0, up 90, left 180, down 270, matching the grid convention.
    /// </summary>
    private float getLineAngle(Vector2 startLine, Vector2 endLine) {
        float angle = 0f;
        if (useGrid) {
            if (Mathf.Abs(startLine.y - endLine.y) < accuracy) {
                if (startLine.x < endLine.x) {
                    angle = 0;
                } else {
                    angle = 180;
                }
            } else if (Mathf.Abs(startLine.x - endLine.x) < accuracy) {
                if (startLine.y < endLine.y) {
                    angle = 90;
                } else {
                    angle = 270;
                }
            } else if (startLine.x < endLine.x) {
                if (startLine.y < endLine.y) {
                    angle = 45;
                } else {
                    angle = 315;
                }
            } else {
                if (startLine.y < endLine.y) {
                    angle = 135;
                } else {
                    angle = 225;
                }
            }
        } else {
            angle = Mathf.Atan2(startLine.x - endLine.x, endLine.y - startLine.y) * Mathf.Rad2Deg + baseLineCorrectAngle;  
        }
        return angle;
    }

    /// <summary>
    /// Returns null when the prototype is missing or lacks an OTSprite; tint and alpha come from
    /// lineColor, which callers may then override.
    /// </summary>
    private OTSprite createSprite(string prototypeName) {
        GameObject o = OT.CreateObject(prototypeName);
        if (o == null) {
            return null;    
        }
        OTSprite sprite = o.GetComponent<OTSprite>();
        if (sprite == null) {
            return null;    
        }
        sprite.otTransform.parent = GameBoardManager.Instance.gameBoardItems.otTransform;
        
        sprite.tintColor = lineColor;
        sprite.alpha = lineColor.a;
                
        return sprite;
    }
    
    /// <summary>
    /// Reads only player points and skips the last one, so End is not counted but Begin is; knot90
    /// and knot45 stay true only if every corner knot is that kind.
    /// </summary>
    public ChainItems.TFiguresType getFigureType(bool chainClosed, bool maybeSquare) {
        ChainItems.TFiguresType pResult = ChainItems.TFiguresType.ZIGZAG;
        int knotPoints = 0;
        int p = 0;
        bool knot90 = true;
        bool knot45 = true;
        while (p < points.Count - 1) {
            if (points[p].knot != null) {
                knotPoints++;
                if (points[p].knotAngle != LineKnotType.Begin && points[p].knotAngle != LineKnotType.End) {
                    knot90 &= (points[p].knotAngle == LineKnotType.Corner90);
                    knot45 &= (points[p].knotAngle == LineKnotType.Corner45);
                }
            }
            p++;
        }
        
        // Open chains: three knots (Begin plus two corners) give ZET when every corner is 45
        // degrees, otherwise MAX; other counts stay ZIGZAG.
        if (!chainClosed) {
            if (knotPoints == 3) {
                if (knot45) {
                    pResult = ChainItems.TFiguresType.ZET;
                } else { 
                    pResult = ChainItems.TFiguresType.MAX;
                }
            }
        } else {
            // Closed chains: three knots give TRIANGLE; four all-90 give SQUARE or ROMB by
            // maybeSquare; four with a non-45 corner give PARALL; the rest ZIGZAG.
            if (knotPoints == 3) {
                pResult = ChainItems.TFiguresType.TRIANGLE;    
            } else if (knotPoints == 4) {
                if (knot90) {
                    if (maybeSquare) {
                        pResult = ChainItems.TFiguresType.SQUARE;
                    } else {
                        pResult = ChainItems.TFiguresType.ROMB;
                    }
                } else if (!knot45) {
                    pResult = ChainItems.TFiguresType.PARALL;     
                } else {
                    pResult = ChainItems.TFiguresType.ZIGZAG;   
                }
            } else if (knotPoints > 4) {
                pResult = ChainItems.TFiguresType.ZIGZAG;   
            }
        }
        return pResult;
    }
};
