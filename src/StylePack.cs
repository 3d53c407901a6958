using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Color = UnityEngine.Color;

/// <summary>
/// Опции GUI-объектов, можно объединять (чейнить) друг с другом. А также создавать пак css, и юзать его в object-вызовах
/// </summary>
public sealed class StylePack
{
    /// <summary>
    /// GUILayout options for the layout call. This may be null when the pack only changes the style
    /// or wraps the element.
    /// </summary>
    internal GUILayoutOption[] option;
    /// <summary>
    /// A mutation applied to the GUIStyle used for the element.
    /// </summary>
    internal Action<GUIStyle> styleChanged;
    /// <summary>
    /// Transforms the content text before it is drawn.
    /// </summary>
    internal Func<string,string> contentString;
    /// <summary>
    /// The before- and after-actions must be used as a pair: each begin opened in the before-action
    /// is closed by an end in the after-action.
    /// </summary>
    internal Action actionBeforeElement, actionAfterElement, actionCapsuleElement;
    /// <summary>
    /// The child packs merged by pack(); a registered parent pack is placed first.
    /// </summary>
    internal StylePack[] options;
    internal Dictionary<string,object> advanced;
    private StylePack(params GUILayoutOption[] option) {
        this.option = option;
    }
    private StylePack(Action<GUIStyle> styleChanged) {
        this.styleChanged = styleChanged;
    }
    private StylePack(Action<GUIStyle> styleChanged, params GUILayoutOption[] option) {
        this.option = option;
        this.styleChanged = styleChanged;
    }
    private StylePack(Func<string,string> funcStr) {
        contentString = funcStr;
    }
    private StylePack() {
    }
    /// <summary>
    /// Добавляет или заменяет дополнительный параметр пака по ключу.
    /// </summary>
    private StylePack AddAdvanced(string key,object item) {
        // The dictionary is created only on first use, so packs without extra parameters carry no
        // dictionary.
        if(advanced == null) {
            advanced = new Dictionary<string,object>();
        }
        // An existing key is overwritten rather than added, so setting the same key twice keeps
        // the last value.
        if(advanced.ContainsKey(key)) {
            advanced[key] = item;
        }
        else {
            advanced.Add(key,item);
        }
        // Returns this pack so the call can finish a factory method directly.
        return this;
    }
    /// <summary>
    /// Возвращает дополнительный параметр пака по ключу, либо null.
    /// </summary>
    internal object GetAdvanced(string key) {
        // With no dictionary, or with an unknown key, the result is null; it never throws.
        if(advanced == null) return null;
        if(advanced.ContainsKey(key)) {
            return advanced[key];
        }
        return null;
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding(int top_right_bottom_left) {
        // RectOffset takes (left, right, top, bottom), so the arguments are reordered from the
        // CSS-like order of the parameter names.
        return new StylePack(x => x.padding = new RectOffset(top_right_bottom_left,top_right_bottom_left,top_right_bottom_left,top_right_bottom_left));
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding(int top_bottom,int left_right) {
        // With two values, the first is vertical and the second horizontal, as in CSS shorthand.
        return new StylePack(x => x.padding = new RectOffset(left_right,left_right,top_bottom,top_bottom));
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding(int top,int left_right,int bottom) {
        return new StylePack(x => x.padding = new RectOffset(left_right,left_right,top,bottom));
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding(int top,int right,int bottom,int left) {
        return new StylePack(x => x.padding = new RectOffset(left,right,top,bottom));
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_left(int left) {
        // This changes only one side of the existing padding object on the style and leaves the
        // other sides as they were.
        return new StylePack(x => x.padding.left = left);
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_right(int right) {
        return new StylePack(x => x.padding.right = right);
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_top(int top) {
        return new StylePack(x => x.padding.top = top);
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_bottom(int bottom) {
        return new StylePack(x => x.padding.bottom = bottom);
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_horizontal(int leftRight) {
        // A chained assignment sets both sides to the same value.
        return new StylePack(x => x.padding.left = x.padding.right = leftRight);
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_vertical(int topBottom) {
        return new StylePack(x => x.padding.top = x.padding.bottom = topBottom);
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_horizontal(int left,int right) {
        return new StylePack(x => {
            x.padding.left = left;
            x.padding.right = right;
        });
    }
    /// <summary>
    /// Отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack padding_vertical(int top,int bottom) {
        return new StylePack(x => {
            x.padding.top = top;
            x.padding.bottom = bottom;
        });
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin(int top_right_bottom_left) {
        // This assigns a new RectOffset instead of editing the existing one, so all four sides are
        // replaced.
        return new StylePack(x => x.margin = new RectOffset(top_right_bottom_left,top_right_bottom_left,top_right_bottom_left,top_right_bottom_left));
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin(int top_bottom,int left_right) {
        return new StylePack(x => x.margin = new RectOffset(left_right,left_right,top_bottom,top_bottom));
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin(int top,int left_right,int bottom) {
        return new StylePack(x => x.margin = new RectOffset(left_right,left_right,top,bottom));
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin(int top,int right,int bottom,int left) {
        return new StylePack(x => x.margin = new RectOffset(left,right,top,bottom));
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_left(int left) {
        return new StylePack(x => x.margin.left = left);
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_right(int right) {
        return new StylePack(x => x.margin.right = right);
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_top(int top) {
        return new StylePack(x => x.margin.top = top);
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_bottom(int bottom) {
        return new StylePack(x => x.margin.bottom = bottom);
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_horizontal(int leftRight) {
        return new StylePack(x => x.margin.left = x.margin.right = leftRight);
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_vertical(int topBottom) {
        return new StylePack(x => x.margin.top = x.margin.bottom = topBottom);
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_horizontal(int left,int right) {
        return new StylePack(x => {
            x.margin.left = left;
            x.margin.right = right;
        });
    }
    /// <summary>
    /// Внешние отступы от сторон UI-элемента.
    /// </summary>
    public static StylePack margin_vertical(int top,int bottom) {
        return new StylePack(x => {
            x.margin.top = top;
            x.margin.bottom = bottom;
        });
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border(int top_right_bottom_left) {
        // The same argument order rules apply as for padding: the parameters are CSS-like, and
        // RectOffset takes (left, right, top, bottom).
        return new StylePack(x => x.border = new RectOffset(top_right_bottom_left,top_right_bottom_left,top_right_bottom_left,top_right_bottom_left));
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border(int top_bottom,int left_right) {
        return new StylePack(x => x.border = new RectOffset(left_right,left_right,top_bottom,top_bottom));
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border(int top,int left_right,int bottom) {
        return new StylePack(x => x.border = new RectOffset(left_right,left_right,top,bottom));
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border(int top,int right,int bottom,int left) {
        return new StylePack(x => x.border = new RectOffset(left,right,top,bottom));
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_left(int left) {
        return new StylePack(x => x.border.left = left);
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_right(int right) {
        return new StylePack(x => x.border.right = right);
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_top(int top) {
        return new StylePack(x => x.border.top = top);
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_bottom(int bottom) {
        return new StylePack(x => x.border.bottom = bottom);
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_horizontal(int leftRight) {
        return new StylePack(x => x.border.left = x.border.right = leftRight);
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_vertical(int topBottom) {
        return new StylePack(x => x.border.top = x.border.bottom = topBottom);
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_horizontal(int left,int right) {
        return new StylePack(x => {
            x.border.left = left;
            x.border.right = right;
        });
    }
    /// <summary>
    /// Размеры границ UI-элемента.
    /// </summary>
    public static StylePack border_vertical(int top,int bottom) {
        return new StylePack(x => {
            x.border.top = top;
            x.border.bottom = bottom;
        });
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow(int top_right_bottom_left) {
        // Overflow extends the drawn background beyond the element's rect by these amounts without
        // changing the layout.
        return new StylePack(x => x.overflow = new RectOffset(top_right_bottom_left,top_right_bottom_left,top_right_bottom_left,top_right_bottom_left));
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow(int top_bottom,int left_right) {
        return new StylePack(x => x.overflow = new RectOffset(left_right,left_right,top_bottom,top_bottom));
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow(int top,int left_right,int bottom) {
        return new StylePack(x => x.overflow = new RectOffset(left_right,left_right,top,bottom));
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow(int top,int right,int bottom,int left) {
        return new StylePack(x => x.overflow = new RectOffset(left,right,top,bottom));
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_left(int left) {
        return new StylePack(x => x.overflow.left = left);
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_right(int right) {
        return new StylePack(x => x.overflow.right = right);
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_top(int top) {
        return new StylePack(x => x.overflow.top = top);
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_bottom(int bottom) {
        return new StylePack(x => x.overflow.bottom = bottom);
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_horizontal(int leftRight) {
        return new StylePack(x => x.overflow.left = x.overflow.right = leftRight);
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_vertical(int topBottom) {
        return new StylePack(x => x.overflow.top = x.overflow.bottom = topBottom);
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_horizontal(int left,int right) {
        return new StylePack(x => {
            x.overflow.left = left;
            x.overflow.right = right;
        });
    }
    /// <summary>
    /// Выход фона за стороны UI-элемента.
    /// </summary>
    public static StylePack overflow_vertical(int top,int bottom) {
        return new StylePack(x => {
            x.overflow.top = top;
            x.overflow.bottom = bottom;
        });
    }
    /// <summary>
    /// Устанавливает смещение UI-контента относительно UI-элемента.
    /// </summary>
    public static StylePack offset_content(int x,int y) {
        return new StylePack(z => z.contentOffset = new Vector2(x,y));
    }
    /// <summary>
    /// Устанавливает смещение UI-контента относительно UI-элемента.
    /// </summary>
    public static StylePack offset_content(int xy) {
        return new StylePack(z => z.contentOffset = new Vector2(xy,xy));
    }
    /// <summary>
    /// Устанавливает смещение UI-контента относительно UI-элемента.
    /// </summary>
    public static StylePack offset_content_x(int x) {
        // Only x is replaced; y is read back from the current offset and kept.
        return new StylePack(z => z.contentOffset = new Vector2(x,z.contentOffset.y));
    }
    /// <summary>
    /// Устанавливает смещение UI-контента относительно UI-элемента.
    /// </summary>
    public static StylePack offset_content_y(int y) {
        return new StylePack(z => z.contentOffset = new Vector2(z.contentOffset.x,y));
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack width(int width) {
        // This is a layout option and does not change the style. width_style sets the fixed width
        // on the style instead.
        return new StylePack(GUILayout.Width(width));
    }
    /// <summary>
    /// Устанавливает фиксированную ширину в стиле UI-элемента.
    /// </summary>
    public static StylePack width_style(int width) {
        return new StylePack(x => {
            // Stretching is turned off so the fixed width is not overridden by stretching.
            x.fixedWidth = width;
            x.stretchWidth = false;
        });
    }
    /// <summary>
    /// Устанавливает растягивание UI-элемента по ширине в стиле.
    /// </summary>
    public static StylePack width_stretch(bool stretch) {
        return new StylePack(x => {
            x.stretchWidth = stretch;
        });
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack width_min(int width) {
        return new StylePack(GUILayout.MinWidth(width));
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack width_max(int width) {
        return new StylePack(GUILayout.MaxWidth(width));
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack width_range(int minWidth,int maxWidth) {
        // Equivalent to combining width_min and width_max into one pack; no check is made that the
        // minimum is no greater than the maximum.
        return pack(width_min(minWidth),width_max(maxWidth));
    }

    /// <summary>
    /// Пустой пак без параметров.
    /// </summary>
    public static StylePack nothing() {
        // The pack has no options, actions or style change, so applying it has no effect.
        return new StylePack();
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack height(int height) {
        return new StylePack(GUILayout.Height(height));
    }
    /// <summary>
    /// Устанавливает фиксированную высоту в стиле UI-элемента.
    /// </summary>
    public static StylePack height_style(int height) {
        return new StylePack(x => {
            x.fixedHeight = height;
            x.stretchHeight = false;
        });
    }
    /// <summary>
    /// Устанавливает растягивание UI-элемента по высоте в стиле.
    /// </summary>
    public static StylePack height_stretch(bool stretch) {
        return new StylePack(x => {
            x.stretchHeight = stretch;
        });
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack height_min(int height) {
        return new StylePack(GUILayout.MinHeight(height));
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack height_max(int height) {
        return new StylePack(GUILayout.MaxHeight(height));
    }
    /// <summary>
    /// Устанавливает размеры UI-элемента через параметры раскладки.
    /// </summary>
    public static StylePack height_range(int minHeight,int maxHeight) {
        return pack(height_min(minHeight),height_max(maxHeight));
    }
    /// <summary>
    /// Расширяет UI-элемент, сбрасывая фиксированный размер.
    /// </summary>
    public static StylePack expand_width(bool expand) {
        return new StylePack(x => {
                           // Clearing the fixed width is required because a non-zero fixedWidth
                           // would take precedence over stretching.
                           x.fixedWidth = 0;
                           x.stretchWidth = expand;
                       },
                       GUILayout.ExpandWidth(expand));
    }
    /// <summary>
    /// Расширяет UI-элемент, сбрасывая фиксированный размер.
    /// </summary>
    public static StylePack expand_width(bool expand,bool stretch) {
        // The layout expansion and the style stretch can be set independently here; the
        // one-argument overload uses the same value for both.
        return new StylePack(x => {
                           x.fixedWidth = 0;
                           x.stretchWidth = stretch;
                       },
                       GUILayout.ExpandWidth(expand));
    }
    /// <summary>
    /// Расширяет UI-элемент, сбрасывая фиксированный размер.
    /// </summary>
    public static StylePack expand_height(bool expand) {
        return new StylePack(x => {
                           x.fixedHeight = 0;
                           x.stretchHeight = expand;
                       },
                       GUILayout.ExpandHeight(expand));
    }
    /// <summary>
    /// Расширяет UI-элемент, сбрасывая фиксированный размер.
    /// </summary>
    public static StylePack expand_height(bool expand,bool stretch) {
        return new StylePack(x => {
                           x.fixedHeight = 0;
                           x.stretchHeight = stretch;
                       },
                       GUILayout.ExpandHeight(expand));
    }
    /// <summary>
    /// Расширяет UI-элемент, сбрасывая фиксированный размер.
    /// </summary>
    public static StylePack expand(bool expandHeight,bool expandWidth) {
        // Both axes drop their fixed size, and each axis gets its own layout expand option.
        return new StylePack(x => {
                           x.fixedHeight = 0;
                           x.stretchHeight = expandHeight;
                           x.fixedWidth = 0;
                           x.stretchWidth = expandWidth;
                       },
                       GUILayout.ExpandHeight(expandHeight),
                       GUILayout.ExpandWidth(expandWidth));
    }
    /// <summary>
    /// Расширяет UI-элемент, сбрасывая фиксированный размер.
    /// </summary>
    public static StylePack expand(bool expand) {
        return StylePack.expand(expand,expand);
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align(TextAnchor alignment) {
        return new StylePack(x => x.alignment = alignment);
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align_left() {
        return new StylePack(x => {
            // TextAnchor values run row*3 + column, from UpperLeft 0 to LowerRight 8. Subtracting
            // value % 3 zeroes the column and keeps the row. For example, MiddleCenter (4) gives 4
            // - 1 = 3, MiddleLeft.
            var offset = -(int)x.alignment % 3;
            x.alignment = (TextAnchor)((int)x.alignment + offset);
        });
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align_right() {
        return new StylePack(x => {
            // This moves the column to 2 and keeps the row. For example, UpperLeft (0) gives 0 + 2
            // = 2, UpperRight, and LowerCenter (7) gives 7 - 1 + 2 = 8, LowerRight.
            var offset = -(int)x.alignment % 3 + 2;
            x.alignment = (TextAnchor)((int)x.alignment + offset);
        });
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align_center_x() {
        return new StylePack(x => {
            // This moves the row to 1 (steps of 3) and keeps the column. For example, UpperRight
            // (2) gives 2 + 3 = 5, MiddleRight.
            var offset = -(int)x.alignment / 3 + 1;
            x.alignment = (TextAnchor)((int)x.alignment + offset * 3);
        });
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align_center_y() {
        return new StylePack(x => {
            // This moves the column to 1 and keeps the row. For example, LowerRight (8) gives 8 -
            // 2 + 1 = 7, LowerCenter.
            var offset = -(int)x.alignment % 3 + 1;
            x.alignment = (TextAnchor)((int)x.alignment + offset);
        });
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align_top() {
        return new StylePack(x => {
            // Integer division gives the row, and subtracting row*3 moves to row 0. For example,
            // LowerCenter (7) gives 7 - 6 = 1, UpperCenter.
            var offset = -(int)x.alignment / 3 * 3;
            x.alignment = (TextAnchor)((int)x.alignment + offset);
        });
    }
    /// <summary>
    /// Выравнивает текст UI-элемента относительно его размеров. 
    /// </summary>
    public static StylePack align_bottom() {
        return new StylePack(x => {
            // This moves the row to 2 and keeps the column. For example, UpperLeft (0) gives 0 + 6
            // = 6, LowerLeft, and MiddleRight (5) gives 5 - 3 + 6 = 8.
            var offset = -(int)x.alignment / 3 + 2;
            x.alignment = (TextAnchor)((int)x.alignment + offset * 3);
        });
    }
    /// <summary>
    /// Устанавливает цвет всех состояний UI-элемента.
    /// </summary>
    public static StylePack color(Color color) {
        // All eight states get the same text colour, so hover, focus and the "on" states look the
        // same as normal.
        return new StylePack(style => {
            style.normal.textColor = color;
            style.focused.textColor = color;
            style.hover.textColor = color;
            style.active.textColor = color;
            style.onNormal.textColor = color;
            style.onFocused.textColor = color;
            style.onHover.textColor = color;
            style.onActive.textColor = color;
        });
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния normal.
    /// </summary>
    public static StylePack color_normal(Color color) {
        return new StylePack(x => x.normal.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния hover.
    /// </summary>
    public static StylePack color_hover(Color color) {
        return new StylePack(x => x.hover.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния focused.
    /// </summary>
    public static StylePack color_focused(Color color) {
        return new StylePack(x => x.focused.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния active.
    /// </summary>
    public static StylePack color_active(Color color) {
        return new StylePack(x => x.active.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния onNormal.
    /// </summary>
    public static StylePack color_onNormal(Color color) {
        return new StylePack(x => x.onNormal.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния onHover.
    /// </summary>
    public static StylePack color_onHover(Color color) {
        return new StylePack(x => x.onHover.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния onFocused.
    /// </summary>
    public static StylePack color_onFocused(Color color) {
        return new StylePack(x => x.onFocused.textColor = color);
    }
    /// <summary>
    /// Устанавливает цвет UI-стиля для состояния onActive.
    /// </summary>
    public static StylePack color_onActive(Color color) {
        return new StylePack(x => x.onActive.textColor = color);
    }
    /// <summary>
    /// Устанавливает размер шрифта, для UI-контента
    /// </summary>
    public static StylePack font_size(int fontSize) {
        return new StylePack(x => x.fontSize = fontSize);
    }
    /// <summary>
    /// Включает или выключает поддержку rich-text тегов.
    /// </summary>
    public static StylePack rich(bool richText) {
        return new StylePack(x => x.richText = richText);
    }
    /// <summary>
    /// Устанавливает прочие параметры для шрифта UI-контента.
    /// </summary>
    public static StylePack font_style(FontStyle style) {
        return new StylePack(x => x.fontStyle = style);
    }

    /// <summary>
    /// Both tables are indexed by FontStyle: Normal 0, Bold 1, Italic 2, BoldAndItalic 3. An entry
    /// is the amount to add to reach the bold or italic form of that style, or 0 if it already has
    /// it.
    /// </summary>
    private static int[] stylesBoldOffset = new int[] {1,0,1,0},
                         styleItalicOffset = new int[] {2,2,0,0};
    /// <summary>
    /// Устанавливает Жирность шрифта UI-контента.
    /// </summary>
    public static StylePack bold() {
        return bold(true);
    }
    /// <summary>
    /// Устанавливает Жирность шрифта UI-контента.
    /// </summary>
    public static StylePack bold(bool boldStatus) {
        // Setting bold adds the table entry: Normal 0 becomes Bold 1, and Italic 2 becomes
        // BoldAndItalic 3. Clearing bold reads the table reversed (index 3 - style), so Bold 1
        // becomes Normal 0, BoldAndItalic 3 becomes Italic 2, and styles without bold are left
        // unchanged.
        if(boldStatus)
            return new StylePack(x => x.fontStyle += stylesBoldOffset[(int)x.fontStyle]);
        else
            return new StylePack(x => x.fontStyle -= stylesBoldOffset[3 - (int)x.fontStyle]);
    }
    /// <summary>
    /// Устанавливает Наклонность шрифта UI-контента.
    /// </summary>
    public static StylePack italic(bool italicStatus) {
        // Setting italic adds 2 to Normal or Bold; clearing italic subtracts 2 from Italic or
        // BoldAndItalic. For example, clearing italic on BoldAndItalic (3) reads index 0, which is
        // 2, giving Bold (1).
        if(italicStatus)
            return new StylePack(x => x.fontStyle += styleItalicOffset[(int)x.fontStyle]);
        else
            return new StylePack(x => x.fontStyle -= styleItalicOffset[3 - (int)x.fontStyle]);
    }
    /// <summary>
    /// Обрезает текст контента до заданной длины, заканчивая его многоточием.
    /// </summary>
    public static StylePack hidden(int width) {
        // The result is exactly width characters: width - 3 characters of text plus "...". For
        // example, width 10 with a 12-character string keeps 7 characters and appends three dots.
        // Strings no longer than width pass through unchanged.
        return new StylePack(str => {
            if(str.Length > width) {
                str = str.Substring(0,width - 3) + "...";
            }
            return str;
        });
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space(int top_right_bottom_left) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // Two nested containers are opened: a vertical one for top and bottom space, and
            // inside it a horizontal one for left and right space. The after-action closes them
            // inner first, with two ends matching the two begins.
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(top_right_bottom_left);
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(top_right_bottom_left);
        };
        newCss.actionAfterElement = () => {
            // Right space comes before the inner end, and bottom space comes before the outer end,
            // which mirrors the opening order.
            OptionGui.space(top_right_bottom_left);
            OptionGui.end();
            OptionGui.space(top_right_bottom_left);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space(int top_bottom,int left_right) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(top_bottom);
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(left_right);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(left_right);
            OptionGui.end();
            OptionGui.space(top_bottom);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space(int top,int left_right,int bottom) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(top);
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(left_right);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(left_right);
            OptionGui.end();
            OptionGui.space(bottom);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space(int top,int right,int bottom,int left) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(top);
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(left);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(right);
            OptionGui.end();
            OptionGui.space(bottom);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_left(int left) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // Only one container is opened here, so the after-action needs exactly one end.
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(left);
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_right(int right) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_horizontal(expand(false));
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(right);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_top(int top) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(top);
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_bottom(int bottom) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(bottom);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_horizontal(int leftRight) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(leftRight);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(leftRight);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_vertical(int topBottom) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(topBottom);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(topBottom);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_horizontal(int left,int right) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_horizontal(expand(false));
            OptionGui.space(left);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(right);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Создает отступ вокруг UI-элемента с помощью вложенных контейнеров.
    /// </summary>
    public static StylePack space_vertical(int top,int bottom) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_vertical(expand(false));
            OptionGui.space(top);
        };
        newCss.actionAfterElement = () => {
            OptionGui.space(bottom);
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Выставляет параметр разлива текста в контейнере.
    /// </summary>
    public static StylePack word_wrap(bool wordWrap) {
        return new StylePack(x => x.wordWrap = wordWrap);
    }
    /// <summary>
    /// Масштабирование через матрицу GUI-контейнера.
    /// </summary>
    public static StylePack render_scale(float xScale,float yScale) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // Z scale stays at 1 so the GUI matrix remains invertible and depth is untouched.
            OptionGui.begin_matrix(Matrix4x4.Scale(new Vector3(xScale,yScale,1.0f)));
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Масштабирование через матрицу GUI-контейнера.
    /// </summary>
    public static StylePack render_scale(float scale) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            OptionGui.begin_matrix(Matrix4x4.Scale(new Vector3(scale,scale,1.0f)));
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Масштабирование относительно точки.
    /// </summary>
    public static StylePack render_scale(float xScale,float yScale,Vector2 point) {
        // The matrix is captured just before the element draws, and GUI.matrix is set back to it
        // after the element.
        var matrixOld = GUI.matrix;
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            matrixOld = GUI.matrix;
            GUIUtility.ScaleAroundPivot(new Vector2(xScale,yScale),point);
        };
        newCss.actionAfterElement = () => {
            GUI.matrix = matrixOld;
        };
        return newCss;
    }
    /// <summary>
    /// Масштабирование относительно точки.
    /// </summary>
    public static StylePack render_scale(float scale,Vector2 point) {
        // This works like the two-axis overload: the restore target is the matrix just before the
        // element draws, and the scale is uniform on both axes.
        var matrixOld = GUI.matrix;
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            matrixOld = GUI.matrix;
            GUIUtility.ScaleAroundPivot(new Vector2(scale,scale),point);
        };
        newCss.actionAfterElement = () => {
            GUI.matrix = matrixOld;
        };
        return newCss;
    }
    /// <summary>
    /// Скайлинг, обратный.
    /// </summary>
    public static StylePack render_inverse() {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // The inverse is taken of the matrix that is current when the element draws, which
            // cancels the existing GUI transform for this element.
            OptionGui.begin_matrix(Matrix4x4.Inverse(GUI.matrix));
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }
    /// <summary>
    /// Поворот.
    /// </summary>
    public static StylePack render_rotate(float angle,Vector2 point) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            GUIUtility.RotateAroundPivot(angle,point);
        };
        newCss.actionAfterElement = () => {
            // Instead of saving the matrix, this undoes the rotation by rotating by -angle around
            // the same pivot. Anything else that changes GUI.matrix in between stays in effect.
            GUIUtility.RotateAroundPivot(-angle,point);
        };
        return newCss;
    }
    /// <summary>
    /// Create a container/control that can be enabled/disabled.
    /// </summary>
    public static StylePack enabled(bool enable) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // The matching end in the after-action restores the previous enabled state.
            OptionGui.begin_enabled(enable);
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }

    /// <summary>
    /// Устанавливает состояние normal для стиля.
    /// </summary>
    public static StylePack style_state(Func<GUIStyle,GUIStyleState> stateFunc) {
        // Only the normal state is replaced. stateFunc receives the style as it stands at that
        // point in the chain.
        return new StylePack(x => x.normal = stateFunc(x));
    }
    /// <summary>
    /// Устанавливает шрифт для контента.
    /// </summary>
    public static StylePack font_family(Font font) {
        return new StylePack(x => x.font = font);
    }
    /// <summary>
    /// Наименование контроллов в GUI-исполнении.
    /// </summary>
    public static StylePack control_name(string controlName) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // The name applies to the next control drawn, so nothing may be drawn between this
            // action and the element.
            GUI.SetNextControlName(controlName);
        };
        return newCss;
    }
    /// <summary>
    /// Устанавливает способ трансформации параметров текущего стиля.
    /// </summary>
    public static StylePack style_action(Action<GUIStyle> styleAction) {
        return new StylePack(styleAction);
    }

    /// <summary>
    /// Размещает перед элементом подпись в горизонтальном контейнере.
    /// </summary>
    public static StylePack label(string fieldname) {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // The label and the element share one horizontal row, and the after-action closes it.
            // A colon is appended to the label text.
            OptionGui.begin_horizontal();
            OptionGui.label(fieldname + ":");
        };
        newCss.actionAfterElement = () => {
            OptionGui.end();
        };
        return newCss;
    }

    /// <summary>
    /// Объединяет несколько паков в один.
    /// </summary>
    public static StylePack pack(params StylePack[] options) {
        // The options array is stored as given, not copied, so later changes to the caller's array
        // affect this pack.
        StylePack newCss = new StylePack();
        newCss.options = options;
        return newCss;

    }

    /// <summary>
    /// Устанавливает конкретный стиль, на базе которого будут применяться все последующие параметры.
    /// </summary>
    public static StylePack style(GUIStyle style) {
        StylePack newCss = new StylePack();
        // The style is stored under the "style" key of the extra parameters and is read back
        // through GetAdvanced.
        return newCss.AddAdvanced("style",style);

    }
    /// <summary>
    /// Обращается к соответствующему ключу объекта, для получения пака парамеров. Если ключ не был зарегистрирован, сработает исключение.
    /// Может также игнорировать ошибку, в этом случае вернется null.
    /// </summary>
    public static StylePack pack(string key,bool ignoreError = false) {
        // Loading is lazy and is attempted only while cssPacks is null. A delegate that registers
        // nothing leaves it null, so the delegate runs again on every lookup.
        if(cssPacks == null && loadCssPacksDelegate != null)
            loadCssPacksDelegate();
        // A missing key returns null only when ignoreError is true; otherwise it throws.
        if(cssPacks != null && cssPacks.ContainsKey(key)) {
            return cssPacks[key];
        }
        else if(!ignoreError)
            throw new Exception("Не найден пак свойств с названием '" + key + "'");
        return null;
    }
    /// <summary>
    /// Регистрирует css-пак под ключом.
    /// В случае, если isParent = true, то все последующие регистрации css, будут включать в себя данный регистрируемый пак, пока не будет активирован Dispose в результате.
    /// Пример:
    /// using(StylePack.RegisterPack("gui-pack-1",true,option1,option2))
    /// 
    /// StylePack.RegisterPack("gui-pack-1-item1",false,option3); //Регистрация пака, чейнит в себя option1,option2
    /// 
    /// using(StylePack.RegisterPack("gui-pack-1-item2",true,option5)) {
    ///     StylePack.RegisterPack("gui-pack-1-item2-item1",false,option4); //Регистрация пака, чейнит в себя option1,option2,option5.
    /// }
    /// StylePack.RegisterPack("gui-pack-1-item3",false,option4); //Регистрация пака, чейнит в себя option1,option2.
    /// </summary>
    public static IDisposable RegisterPack(string key,bool isParent,params StylePack[] options) {
        if(cssPacks == null)
            cssPacks = new Dictionary<string,StylePack>();
        // Each new registration gets the innermost open parent pack, placed first in its option
        // list. That parent pack already holds its own parents, so nesting builds up a chain. With
        // "a" and then "b" open, a new pack is [pack("b"), own options], and pack("b") itself is
        // [pack("a"), ...].
        if(parentsPack.Count > 0) {
            var lst = options.ToList();
            // The parent is looked up with ignoreError false, so a parent key that is missing from
            // cssPacks throws here.
            lst.Insert(0,pack(parentsPack[parentsPack.Count - 1],false));
            options = lst.ToArray();
        }
        // Dictionary.Add throws on a duplicate key, so each key can be registered only once.
        cssPacks.Add(key,pack(options));
        // Only a parent registration returns a disposable. Otherwise the result is null, which a
        // using statement accepts without error.
        if(isParent)
            return new RegisterPackDisposable(key);
        return null;
    }
    /// <summary>
    /// Используем этот делегат для загрузки необходимых паков css. Он вызывается при обращении к паку по ключу, если паки ещё не загружены.
    /// </summary>
    public delegate void VoidDelegate();
    public static VoidDelegate loadCssPacksDelegate;
    static Dictionary<string,StylePack> cssPacks;
    private class RegisterPackDisposable:IDisposable {
        private bool disposed;
        public RegisterPackDisposable(string key) {
            parentsPack.Add(key);
        }
        /// <summary>
        /// If Dispose was never called, the finalizer pops the stack instead. Disposed is set
        /// first, so a second call does nothing.
        /// </summary>
        ~RegisterPackDisposable() {
            Dispose();
        }
        public void Dispose() {
            if(disposed) return;
            disposed = true;
            // This removes the last entry, not the entry for this key. Parent scopes must
            // therefore be disposed in the reverse order of their creation, which nested using
            // blocks guarantee.
            parentsPack.RemoveAt(parentsPack.Count - 1);
            GC.SuppressFinalize(this);
        }
    }
    static List<string> parentsPack = new List<string>();

    public static StylePack vertical_centrize() {
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            // This expands the layout but does not stretch the style. The flexible spaces above
            // and below centre the element vertically.
            OptionGui.begin_vertical(expand_width(true,false));
            OptionGui.space();
        };
        newCss.actionAfterElement = () => {
            OptionGui.space();
            OptionGui.end();
        };
        return newCss;

    }
    /// <summary>
    /// Устанавливает цвет фона для UI-контента.
    /// </summary>
    public static StylePack color_background(Color color) {
        // The background colour is captured just before the element draws, and the after-action
        // restores it.
        var backColor = GUI.backgroundColor;
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            backColor = GUI.backgroundColor;
            GUI.backgroundColor = color;
        };
        newCss.actionAfterElement = () => {
            GUI.backgroundColor = backColor;
        };
        return newCss;
    }
    /// <summary>
    /// Устанавливает альфа-канал цвета фона для UI-контента.
    /// </summary>
    public static StylePack color_background_alpha(float alpha) {
        // The RGB values come from the colour captured just before the element draws, and only the
        // alpha is replaced. For example, with a captured (1,1,1,1) and alpha 0.5, the element draws
        // with (1,1,1,0.5), and the captured colour is then restored.
        var backColor = GUI.backgroundColor;
        StylePack newCss = new StylePack();
        newCss.actionBeforeElement = () => {
            backColor = GUI.backgroundColor;
            GUI.backgroundColor = new Color(backColor.r,backColor.g,backColor.b,alpha);
        };
        newCss.actionAfterElement = () => {
            GUI.backgroundColor = backColor;
        };
        return newCss;
    }
}
