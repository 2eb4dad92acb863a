/*
 * Lays out a vertical stack of text and texture labels in the largest square that fits inside a
 * given rect, scaled uniformly so the stack's larger dimension fills that square. Each Add
 * measures its item at once with the shared label style from the "GUISkin" resource. Draw, which
 * belongs in OnGUI, works out one scale, draws the items top to bottom with text shadowed, and
 * returns their rects in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

/* GUIDrawer */
public class GUIDrawer
{
    /* Item */
    private class Item
    {
        public GUIContent Content;
        public Vector2    Size;
        public float      Alpha;
        
        public Item(GUIContent content, Vector2 size, float alpha)
        {
            Content = content;
            Size    = size;
            Alpha   = alpha;
        }
    }
    
    private Rect       DrawArea;
    private static GUIStyle   style;
    private List<Item> Items = new List<Item>();
    
    public GUIDrawer(Rect drawArea)
    {
        DrawArea = drawArea;
    }
    
    /* Style */
    public static GUIStyle Style
    {
        get
        {
            if (style == null)
                style = Resources.Load<GUISkin>("GUISkin").label;
            return style;
        }
    }
    
    /* Add */
    private void Add(GUIContent c, float alpha)
    {
        Items.Add(new Item(c, Style.CalcSize(c), alpha));
    }
    
    /* Add */
    public void Add(string s, float alpha = 1)
    {
        Add(new GUIContent(s), alpha);
    }
     
    /* Add */
    public void Add(Texture2D t, float alpha = 1)
    {
        Add(new GUIContent(t), alpha);
    }
    
    /* Draw */
    public Rect[] Draw()
    {
        Rect innerDraw;
        // Picks the centred square, e.g. an 800x480 area gives a 480x480 square starting at x =
        // 160.
        if (DrawArea.width > DrawArea.height)
            innerDraw = new Rect((DrawArea.width - DrawArea.height) / 2 + DrawArea.x, DrawArea.y, DrawArea.height, DrawArea.height);
        else
            innerDraw = new Rect(DrawArea.x, (DrawArea.height - DrawArea.width) / 2 + DrawArea.y, DrawArea.width, DrawArea.width );
            
        float height = 0, width = 0;
        foreach (Item item in Items)
        {
            height += item.Size.y;
            width = Mathf.Max(width, item.Size.x);
        }
        
        // Fits the larger of total height and widest width to the square, e.g. items 100 high and
        // 200 wide in a 480 square give scale 2.4.
        float scale = width > height ? innerDraw.width / width : innerDraw.height / height;
        // Starts the stack so its scaled height is centred vertically in the square.
        float currentHeight = innerDraw.y + (innerDraw.height - height * scale) / 2.0f;
        
        Rect[] ret = new Rect[Items.Count];
        int idx = 0;
        foreach (Item item in Items)
        {
            Vector2 size = item.Size * scale;
            Rect rect = new Rect(innerDraw.x + (innerDraw.width - size.x)/2.0f, currentHeight, size.x, size.y);
            GUIStyle style = new GUIStyle(Style);
            // When scaling up, only the height stays scaled: the width falls back to the measured
            // width, recentred by half the difference, and the font size is left as it is.
            if (scale > 1.0f) // resize the rect for texture2d
            {
                rect.x += (size.x - item.Size.x)/2.0f;
                rect.width = item.Size.x;
            }
            else // if not, the fontsize is too crappy at huge values
                style.fontSize = (int)(style.fontSize * scale);
            
            // Only content with non-null text gets a black copy drawn 2 pixels right and down, at
            // the item's alpha, beneath the main label.
            if (item.Content.text != null)
            {
                GUI.color = new Color(0, 0, 0, item.Alpha);
                Rect shadow = new Rect(rect.x + 2f, rect.y + 2f, rect.width, rect.height);
                GUI.Label(shadow, item.Content, style);
            }
            
            // GUI.color is left white with the last item's alpha once Draw returns.
            GUI.color = new Color(1, 1, 1, item.Alpha);
			GUI.Label(rect, item.Content, style);
            
            currentHeight += size.y;
            
            ret[idx++] = rect;
        }
        
        return ret;
    }
}
