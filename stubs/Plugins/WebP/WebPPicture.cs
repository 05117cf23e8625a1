// Stand-in for libwebp's encoder picture (WebP plug-in). Only the delegates in
// src/WebP/Extern/WebPExtern.cs name it, and nothing calls them, so it holds no fields.
namespace WebP.Extern
{
    public struct WebPPicture { }
}
