using System;
using System.Runtime.InteropServices;

namespace WebP.Extern
{
    /// <summary>
    /// Values and order must match the native status codes; only VP8_STATUS_OK (0) is success.
    /// </summary>
    public enum VP8StatusCode
    {
        VP8_STATUS_OK = 0,
        VP8_STATUS_OUT_OF_MEMORY,
        VP8_STATUS_INVALID_PARAM,
        VP8_STATUS_BITSTREAM_ERROR,
        VP8_STATUS_UNSUPPORTED_FEATURE,
        VP8_STATUS_SUSPENDED,
        VP8_STATUS_USER_ABORT,
        VP8_STATUS_NOT_ENOUGH_DATA
    }

    /// <summary>
    /// Order must match the native enum; the lowercase-alpha modes are premultiplied, and MODE_LAST
    /// only counts the modes.
    /// </summary>
    public enum WEBP_CSP_MODE
    {
        MODE_RGB = 0,
        MODE_RGBA,
        MODE_BGR,
        MODE_BGRA,
        MODE_ARGB,
        MODE_RGBA_4444,
        MODE_RGB_565,
        MODE_rgbA,
        MODE_bgrA,
        MODE_Argb,
        MODE_rgbA_4444,
        MODE_YUV,
        MODE_YUVA,          // yuv 4:2:0
        MODE_LAST
    }

    /// <summary>
    /// Sequential layout passed to native code; field order and types must match the native struct,
    /// and pad keeps its fixed size of 3.
    /// </summary>
    public struct WebPBitstreamFeatures
    {
        public int width;
        public int height;
        /// <summary>
        /// Native booleans are ints here: non-zero means true.
        /// </summary>
        public int has_alpha;
        public int bitstream_version;
        public int no_incremental_decoding;
        public int rotate;
        public int uv_sampling;
        // pad
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] pad;
    }

    /// <summary>
    /// Fields are read by native code in this order; ints used as flags treat non-zero as true.
    /// </summary>
    public struct WebPConfig
    {
        public int lossless;                           // Lossless encoding (0=lossy(default)).
        public float quality;                          // between 0 (smallest file) and 100 (biggest)
        public int method;                             // quality/speed trade-off (0=fast, 6=slower-better)
        public WebPImageHint image_hint;               // Hint for image type (lossless only for now).
        public int target_size;                        // if non-zero, set the desired target size in bytes.
        // Only makes sense for lossy compression.
        // Takes precedence over 'targetPSNR'.
        public float target_PSNR;                      // if non-zero, specifies the minimal distortion to
        // try to achieve. Takes precedence over 'target_size'.
        public int segments;                           // maximum number of segments to use, in [1..4]
        public int sns_strength;                       // Spatial Noise Shaping. 0=off, 100=maximum.
        public int filter_strength;                    // range: [0 = off .. 100 = strongest]
        public int filter_sharpness;                   // range: [0 = off .. 7 = least sharp]
        public int filter_type;                        // filtering type: 0 = simple, 1 = strong (only used
        // if filter_strength > 0 or autofilter > 0)
        public int autofilter;                         // Auto adjust filter's strength [0 = off, 1 = on]
        public int alpha_compression;                  // Algorithm for encoding the alpha plane (0 = none,
        // 1 = compressed with WebP lossless). Default is 1.
        public int alpha_filtering;                    // Predictive filtering method for alpha plane.
        //  0: none, 1: fast, 2: best. Default if 1.
        public int alpha_quality;                      // Between 0 (smallest size) and 100 (lossless).
        // Default is 100.
        public int pass;                               // number of entropy-analysis passes (in [1..10]).
        public int show_compressed;                    // if true, export the compressed picture back.
        // In-loop filtering is not applied.
        public int preprocessing;                      // preprocessing filter (0=none, 1=segment-smooth)
        public int partitions;                         // log2(number of token partitions) in [0..3]. Default
        // is 0.
        public int partition_limit;                    // quality degradation allowed to fit the 512k limit
        // on prediction modes coding (0: no degradation,
        // 100: maximum possible degradation).
        public int emulate_jpeg_size;                  // If true, compression parameters will be remapped
        // to better match the expected output size from
        // JPEG compression. Generally, the output size will
        // be similar but the degradation will be lower.
        public int thread_level;                       // If non-zero, try and use multi-threaded encoding.
        public int low_memory;                         // If set, reduce memory usage (but increase CPU use).
        // pad for future expansion
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public uint[] pad;
    }
    /// <summary>
    /// The low two bits give the chroma sampling and value 4 marks alpha, hence the repeated 3 and
    /// 4; e.g. WEBP_YUV422A is 5 = 1 | 4, and 5 &amp; WEBP_CSP_UV_MASK gives 1.
    /// </summary>
    public enum WebPEncCSP
    {
        // chroma sampling
        WEBP_YUV420 = 0,        // 4:2:0
        WEBP_YUV422 = 1,        // 4:2:2
        WEBP_YUV444 = 2,        // 4:4:4
        WEBP_YUV400 = 3,        // grayscale
        WEBP_CSP_UV_MASK = 3,   // bit-mask to get the UV sampling factors
        WEBP_YUV420A = 4,
        WEBP_YUV422A = 5,
        WEBP_YUV444A = 6,
        WEBP_YUV400A = 7,
        WEBP_CSP_ALPHA_BIT = 4  // bit that is set if alpha is present
    }
    /// <summary>
    /// Order must match the native error codes; VP8_ENC_ERROR_LAST marks the list end and is not an
    /// error itself.
    /// </summary>
    public enum WebPEncodingError
    {
        VP8_ENC_OK = 0,
        VP8_ENC_ERROR_OUT_OF_MEMORY,            // memory error allocating objects
        VP8_ENC_ERROR_BITSTREAM_OUT_OF_MEMORY,  // memory error while flushing bits
        VP8_ENC_ERROR_NULL_PARAMETER,           // a pointer parameter is NULL
        VP8_ENC_ERROR_INVALID_CONFIGURATION,    // configuration is invalid
        VP8_ENC_ERROR_BAD_DIMENSION,            // picture has invalid width/height
        VP8_ENC_ERROR_PARTITION0_OVERFLOW,      // partition is bigger than 512k
        VP8_ENC_ERROR_PARTITION_OVERFLOW,       // partition is bigger than 16M
        VP8_ENC_ERROR_BAD_WRITE,                // error while flushing bytes
        VP8_ENC_ERROR_FILE_TOO_BIG,             // file is bigger than 4G
        VP8_ENC_ERROR_USER_ABORT,               // abort request by user
        VP8_ENC_ERROR_LAST                      // list terminator. always last.
    }
    /// <summary>
    /// WEBP_HINT_LAST counts the hints and is not a hint itself.
    /// </summary>
    public enum WebPImageHint
    {
        WEBP_HINT_DEFAULT = 0,  // default preset.
        WEBP_HINT_PICTURE,      // digital picture, like portrait, inner shot
        WEBP_HINT_PHOTO,        // outdoor photograph, with natural lighting
        WEBP_HINT_GRAPH,        // Discrete tone image (graph, map-tile etc).
        WEBP_HINT_LAST
    }
    // Signature for output function. Should return true if writing was successful.
    // data/data_size is the segment of data to write, and 'picture' is for
    // reference (and so one can make use of picture->custom_ptr).
    public unsafe delegate int WebPWriterFunction([In] IntPtr data, UIntPtr data_size, ref WebPPicture picture);

    // Progress hook, called from time to time to report progress. It can return
    // false to request an abort of the encoding process, or true otherwise if
    // everything is OK.
    public unsafe delegate int WebPProgressHook(int percent, ref WebPPicture picture);

    // Structure for growable memory buffers (mainly for bit-writing)
    public struct WebPMemoryWriter
    {
        /// <summary>
        /// size_t fields are UIntPtr so they follow the pointer width on 32- and 64-bit builds;
        /// size is the used part, max_size the capacity.
        /// </summary>
        public IntPtr mem;                   // final buffer (of size 'max_size', larger than 'size').
        public UIntPtr size;                 // final size
        public UIntPtr max_size;             // total capacity
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public uint[] pad;                       // padding for later use
    }

    public enum WebPPreset
    {
        WEBP_PRESET_DEFAULT = 0,  // default preset.
        WEBP_PRESET_PICTURE,      // digital picture, like portrait, inner shot
        WEBP_PRESET_PHOTO,        // outdoor photograph, with natural lighting
        WEBP_PRESET_DRAWING,      // hand or line drawing, with high-contrast details
        WEBP_PRESET_ICON,         // small-sized colorful images
        WEBP_PRESET_TEXT          // text-like
    }

    /** An input buffer. */
    public unsafe struct WebPRGBABuffer
    {
        /// <summary>
        /// Rows may be padded, so step by stride, not width*4; e.g. 100 rows at stride 400 need
        /// size 40000.
        /// </summary>
        public IntPtr rgba;     /**< pointer to RGBA samples */
        public Int32 stride;   /**< stride in bytes from one scanline to the next. */
        public UIntPtr size;     /**< total size of the *rgba buffer. */
    }

    /**
     * Output buffer
     */
    public unsafe struct WebPYUVABuffer
    {
        /// <summary>
        /// In 4:2:0 the U and V planes are half size each way, e.g. 50x50 for a 100x100 luma plane.
        /// </summary>
        public IntPtr y, u, v, a;            /**< pointer to luma, chroma U/V, alpha samples */
        public Int32 y_stride;             /**< luma stride */
        public Int32 u_stride, v_stride;   /**< chroma strides */
        public Int32 a_stride;             /**< alpha stride */
        /// <summary>
        /// Each plane's size must cover its stride times its row count.
        /// </summary>
        public UIntPtr y_size;               /**< luma plane size */
        public UIntPtr u_size, v_size;       /**< chroma planes size */
        public UIntPtr a_size;               /**< alpha-plane size */
    }

    /**
     * Generic structure for describing the output sample buffer.
     */
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct Anonymous_690ed5ec_4c3d_40c6_9bd0_0747b5a28b54
    {
        /**< view as RGBA */
        [FieldOffset(0)]
        public WebPRGBABuffer RGBA;

        /**< view as YUVA */
        [FieldOffset(0)]
        public WebPYUVABuffer YUVA;
    }
}
