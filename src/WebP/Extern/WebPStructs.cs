using System;
using System.Runtime.InteropServices;
using WebP.Extern;

namespace WebP.Extern
{
    /// <summary>
    /// Main object storing the configuration for advanced decoding.
    /// </summary>
    public struct WebPDecoderConfig
    {
        /// <summary>
        /// Immutable bitstream features (optional).
        /// </summary>
        public WebPBitstreamFeatures input;

        /// <summary>
        /// Output buffer (can point to external mem).
        /// </summary>
        public WebPDecBuffer output;

        /// <summary>
        /// Decoding options.
        /// </summary>
        public WebPDecoderOptions options;
    }

    /// <summary>
    /// Output buffer
    /// </summary>
    public unsafe struct WebPDecBuffer
    {
        /// <summary>
        /// Selects the valid view of u: RGB modes use u.RGBA, MODE_YUV and MODE_YUVA use u.YUVA.
        /// </summary>
        public WEBP_CSP_MODE colorspace;     /**< Colorspace. */
        public int width, height;            /**< Dimensions. */
        public int is_external_memory;       /**< If non-zero, 'internal_memory' pointer is not
		                                            used. If value is '2' or more, the external
		                                            memory is considered 'slow' and multiple
		                                            read/write will be avoided. */
        public Anonymous_690ed5ec_4c3d_40c6_9bd0_0747b5a28b54 u;              /**< Nameless union of buffer parameters. */
        /**< padding for later use */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] pad;
        public IntPtr private_memory; /**< Internally allocated memory (only when
		                              is_external_memory is 0). Should not be used
		                              externally, but accessed via the buffer union. */
    };

    /// <summary>
    /// Decoding options
    /// </summary>
    public unsafe struct WebPDecoderOptions
    {
        /// <summary>
        /// Int flags: non-zero turns the option on.
        /// </summary>
        public int bypass_filtering;               /**< if true, skip the in-loop filtering */
        public int no_fancy_upsampling;            /**< if true, use faster pointwise upsampler */
        /// <summary>
        /// Crop runs first, then scaling, then rotation, so scaled_width and scaled_height size the
        /// cropped area.
        /// </summary>
        public int use_cropping;                   /**< if true, cropping is applied _first_ */
        /// <summary>
        /// Because of the even snapping, an odd offset moves the area by one pixel; keep offsets
        /// even for an exact rectangle.
        /// </summary>
        public int crop_left, crop_top;            /**< top-left position for cropping.
							      Will be snapped to even values. */
        public int crop_width, crop_height;        /**< dimension of the cropping area */
        public int use_scaling;                    /**< if true, scaling is applied _afterward_ */
        public int scaled_width, scaled_height;    /**< final resolution */
        public int use_threads;                    /**< if true, use multi-threaded decoding */
        public int dithering_strength;             /**< dithering strength (0=Off, 100=full) */
        public int force_rotation;                 /**< forced rotation (to be applied _last_) */
        public int no_enhancement;                 /**< if true, discard enhancement layer */
        // pad for later use
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public uint[] pad;
    }
}
