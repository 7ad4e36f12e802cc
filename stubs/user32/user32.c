/* Stand-in for the three user32.dll functions that ScreenSizeManager calls: one window, whose title is written to standard output. */
#include <stdint.h>
#include <stdio.h>

static char window_title[1024];

void *FindWindow(const char *class_name, const char *window_name)
{
    (void)class_name;
    (void)window_name;
    return (void *)1;
}

int SetWindowText(void *hwnd, const uint16_t *text)
{
    size_t length = 0;
    if (hwnd != (void *)1)
        return 0;
    for (; *text && length + 4 < sizeof(window_title); text++)
    {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (text[1] - 0xDC00);
            text++;
        }
        if (c < 0x80)
            window_title[length++] = (char)c;
        else if (c < 0x800)
        {
            window_title[length++] = (char)(0xC0 | (c >> 6));
            window_title[length++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            window_title[length++] = (char)(0xE0 | (c >> 12));
            window_title[length++] = (char)(0x80 | ((c >> 6) & 0x3F));
            window_title[length++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            window_title[length++] = (char)(0xF0 | (c >> 18));
            window_title[length++] = (char)(0x80 | ((c >> 12) & 0x3F));
            window_title[length++] = (char)(0x80 | ((c >> 6) & 0x3F));
            window_title[length++] = (char)(0x80 | (c & 0x3F));
        }
    }
    window_title[length] = '\0';
    printf("Window title: %s\n", window_title);
    fflush(stdout);
    return 1;
}

int SetWindowPos(void *hwnd, int insert_after, int x, int y, int cx, int cy, int flags)
{
    (void)insert_after;
    (void)x;
    (void)y;
    (void)cx;
    (void)cy;
    (void)flags;
    return hwnd == (void *)1;
}
