using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

// ReSharper disable CheckNamespace
namespace Solbetec.Images.Utils
{
    ///<summary>
    ///	Octree quantizer
    ///</summary>
    ///<remarks>
    ///	Quantize using an Octree
    ///</remarks>
    public class OctreeAlphaQuantizer : Quantizer
    {
        /// <summary>
        /// 	Construct the octree quantizer
        /// </summary>
        /// <remarks>
        /// 	The Octree quantizer is a two pass algorithm. The initial pass sets up the octree,
        /// 	the second pass quantizes a color based on the nodes in the tree
        /// </remarks>
        /// <param name = "maxColors">The maximum number of colors to return</param>
        /// <param name = "maxColorBits">The number of significant bits</param>
        public OctreeAlphaQuantizer(int maxColors, int maxColorBits)
            : base(false)
        {
            // The transparent entry sits at index maxColors, so maxColors must fit in a byte
            // palette index; 255 puts it at the last of 256 entries.
            if (maxColors > 255)
                throw new ArgumentOutOfRangeException(nameof(maxColors), maxColors,
                    "The number of colors should be less than 256");
            // maxColorBits sets the tree depth. Leaves sit at that level, so 8 keeps every bit and
            // lower values merge colours that share their top bits.
            if ((maxColorBits < 1) | (maxColorBits > 8))
                throw new ArgumentOutOfRangeException(nameof(maxColorBits), maxColorBits,
                    "This should be between 1 and 8");
            _octree = new Octree(maxColorBits);
            _maxColors = maxColors;
        }

        /// <summary>
        /// 	Process the pixel in the first pass of the algorithm
        /// </summary>
        /// <param name = "pixel">The pixel to quantize</param>
        /// <remarks>
        /// 	This function need only be overridden if your quantize algorithm needs two passes,
        /// 	such as an Octree quantizer.
        /// </remarks>
        protected override unsafe void InitialQuantizePixel(Color32* pixel)
        {
            // Add the color to the octree
            _octree.AddColor(pixel);
        }

        /// <summary>
        /// 	Override this to process the pixel in the second pass of the algorithm
        /// </summary>
        /// <param name = "pixel">The pixel to quantize</param>
        /// <returns>The quantized value</returns>
        protected override unsafe byte QuantizePixel(Color32* pixel)
        {
            // Pixels with zero alpha skip the tree and map to the transparent slot.
            byte paletteIndex = (byte) _maxColors; // The color at [_maxColors] is set to transparent
            // Get the palette index if this non-transparent
            if ((*pixel).Alpha > 0)
            {
                paletteIndex = (byte) _octree.GetPaletteIndex(pixel);
            }
            return paletteIndex;
        }

        /// <summary>
        /// 	Retrieve the palette
        /// </summary>
        /// <param name = "original">The original palette</param>
        /// <returns>The new color palette</returns>
        protected override ColorPalette GetPalette(ColorPalette original)
        {
            // First off convert the octree to _maximumColors colors
            var palette = _octree.Palletize(_maxColors - 1);

            // Then convert the palette based on those colors
            for (var index = 0; index < palette.Count; index++)
                original.Entries[index] = (Color) palette[index];

            // Add the transparent color
            original.Entries[_maxColors] = Color.FromArgb(0, 0, 0, 0);

            // Tree colours fill from index 0 and transparent black sits at index maxColors, so
            // original needs at least maxColors + 1 entries.
            return original;
        }

        #region Private classes

        /// <summary>
        /// 	Class which does the actual quantization
        /// </summary>
        private class Octree
        {
            /// <summary>
            /// 	Construct the octree
            /// </summary>
            /// <param name = "maxColorBits">The maximum number of significant bits in the image</param>
            public Octree(int maxColorBits)
            {
                _maxColorBits = maxColorBits;
                _leafCount = 0;
                // One linked list of non-leaf nodes per level; 9 slots cover levels 0 to 8.
                _reducibleNodes = new OctreeNode[9];
                _root = new OctreeNode(0, _maxColorBits, this);
                _previousColor = 0;
                _previousNode = null;
            }

            /// <summary>
            /// 	Add a given color value to the octree
            /// </summary>
            /// <param name = "pixel"></param>
            public unsafe void AddColor(Color32* pixel)
            {
                // Check if this request is for the same color as the last
                if (_previousColor == (*pixel).ARGB)
                {
                    // If so, check if I have a previous node setup. This will only ocurr if the first color in the image
                    // happens to be black, with an alpha component of zero.
                    if (null == _previousNode)
                    {
                        _previousColor = (*pixel).ARGB;
                        _root.AddColor(pixel, _maxColorBits, 0, this);
                    }
                    else
                    {
                        // Just update the previous node
                        _previousNode.Increment(pixel);
                    }
                }
                else
                {
                    // Runs of identical pixels skip the descent and add straight to the cached
                    // leaf, which TrackPrevious sets during each descent.
                    _previousColor = (*pixel).ARGB;
                    _root.AddColor(pixel, _maxColorBits, 0, this);
                }
            }

            /// <summary>
            /// 	Reduce the depth of the tree
            /// </summary>
            public void Reduce()
            {
                // Find the deepest level containing at least one reducible node
                var index = _maxColorBits - 1;
                // The search starts at maxColorBits - 1, the deepest non-leaf level, so the finest
                // detail merges first and the merged children are always leaves.
                while ((index > 0) && (null == _reducibleNodes[index]))
                {
                    index--;
                }
                // Reduce the node most recently added to the list at level 'index'
                var node = _reducibleNodes[index];
                // The node is unlinked before merging so it is never reduced twice.
                _reducibleNodes[index] = node.NextReducible;
                // Decrement the leaf count after reducing the node
                _leafCount -= node.Reduce();
                // And just in case I've reduced the last color to be added, and the next color to
                // be added is the same, invalidate the previousNode...
                _previousNode = null;
            }

            /// <summary>
            /// 	Return the number of leaf nodes in the tree
            /// </summary>
            public int Leaves
            {
                get { return _leafCount; }
                set { _leafCount = value; }
            }

            /// <summary>
            /// 	Return the array of reducible nodes
            /// </summary>
            protected OctreeNode[] ReducibleNodes
            {
                get { return _reducibleNodes; }
            }

            /// <summary>
            /// 	Keep track of the previous node that was quantized
            /// </summary>
            /// <param name = "node">The node last quantized</param>
            protected void TrackPrevious(OctreeNode node)
            {
                _previousNode = node;
            }

            /// <summary>
            /// 	Convert the nodes in the octree to a palette with a maximum of colorCount colors
            /// </summary>
            /// <param name = "colorCount">The maximum number of colors</param>
            /// <returns>An arraylist with the palettized colors</returns>
            public ArrayList Palletize(int colorCount)
            {
                // Reduction happens only here, after all pixels are added, so until then the tree
                // holds one leaf per distinct path. Each Reduce lowers the count by children - 1,
                // so the result can end below colorCount.
                while (Leaves > colorCount)
                    Reduce();

                // Now palettize the nodes
                var palette = new ArrayList(Leaves);
                var paletteIndex = 0;
                // Leaves are numbered in depth-first child order; each leaf keeps its number for
                // GetPaletteIndex.
                _root.ConstructPalette(palette, ref paletteIndex);

                // And return the palette
                return palette;
            }

            /// <summary>
            /// 	Get the palette index for the passed color
            /// </summary>
            /// <param name = "pixel"></param>
            /// <returns></returns>
            public unsafe int GetPaletteIndex(Color32* pixel)
            {
                return _root.GetPaletteIndex(pixel, 0);
            }

            #region Private constants

            /// <summary>
            /// mask[level] selects bit 7 - level of each channel, so the root splits on the top
            /// bits and each level down refines one more bit.
            /// </summary>
            private static int[] mask = {0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01};
            /// <summary>
            /// Four channels give one bit each per level, so a node has 2^4 = 16 children.
            /// </summary>
            private static int maxIndex = 16;

            #endregion

            /// <summary>
            /// 	Class which encapsulates each node in the tree
            /// </summary>
            protected class OctreeNode
            {
                /// <summary>
                /// 	Construct the node
                /// </summary>
                /// <param name = "level">The level in the tree = 0 - 7</param>
                /// <param name = "colorBits">The number of significant color bits in the image</param>
                /// <param name = "octree">The tree to which this node belongs</param>
                public OctreeNode(int level, int colorBits, Octree octree)
                {
                    // Construct the new node
                    _leaf = (level == colorBits);
                    _red = _green = _blue = _alpha = 0;
                    _pixelCount = 0;
                    // If a leaf, increment the leaf count
                    if (_leaf)
                    {
                        octree.Leaves += 1;
                        _nextReducible = null;
                        _children = null;
                    }
                    else
                    {
                        // Otherwise add this to the reducible nodes
                        _nextReducible = octree.ReducibleNodes[level];
                        // Non-leaf nodes go on the front of their level's list, so Reduce takes
                        // the node most recently created at that level.
                        octree.ReducibleNodes[level] = this;
                        _children = new OctreeNode[maxIndex];
                    }
                }

                /// <summary>
                /// 	Add a color into the tree
                /// </summary>
                /// <param name = "pixel"></param>
                /// <param name = "colorBits">The number of significant color bits</param>
                /// <param name = "level">The level in the tree</param>
                /// <param name = "octree">The tree to which this node belongs</param>
                public unsafe void AddColor(Color32* pixel, int colorBits, int level, Octree octree)
                {
                    // Update the alpha value and pixel count if we are a leaf
                    if (_leaf)
                    {
                        // Only leaves accumulate sums and counts; inner nodes stay at zero until
                        // Reduce gives them their children's totals.
                        Increment(pixel);
                        // Setup the previously created node
                        octree.TrackPrevious(this);
                    }
                    else
                    {
                        // Go to the next level down in the tree
                        var shift = 7 - level;
                        // The index packs one bit per channel, A, R, G, B into bits 3 to 0.
                        // Example at level 0: A = 0x80, G = 0x80, R = B = 0 gives 8 | 2 = 10.
                        var index = ((((*pixel).Alpha & mask[level]) >> (shift - 3))
                                     | (((*pixel).Red & mask[level]) >> (shift - 2))
                                     | (((*pixel).Green & mask[level]) >> (shift - 1))
                                     | (((*pixel).Blue & mask[level]) >> shift));
                        var child = _children[index];
                        if (null == child)
                        {
                            // Create a new node
                            child = new OctreeNode(level + 1, colorBits, octree);
                            _children[index] = child;
                        }
                        // Add the color to the child node
                        child.AddColor(pixel, colorBits, level + 1, octree);
                    }
                }

                /// <summary>
                /// 	Get/Set NextReducible
                /// </summary>
                public OctreeNode NextReducible
                {
                    get { return _nextReducible; }
                    set { _nextReducible = value; }
                }

                /// <summary>
                /// 	Get the children of this node
                /// </summary>
                public OctreeNode[] Children
                {
                    get { return _children; }
                }

                /// <summary>
                /// 	Reduce this node by removing all of its children
                /// </summary>
                /// <returns>The number of leaves removed</returns>
                public int Reduce()
                {
                    // The pixel count is not cleared here because an inner node never counted
                    // pixels itself.
                    _red = _green = _blue = _alpha = 0;
                    // Merging n child leaves into this one node removes n leaves and adds one,
                    // hence the return of children - 1; five children lower the count by four.
                    int children = 0;

                    // Loop through all children and add their information to this node
                    for (var index = 0; index < maxIndex; index++)
                    {
                        if (null != _children[index])
                        {
                            _red += _children[index]._red;
                            _green += _children[index]._green;
                            _blue += _children[index]._blue;
                            _alpha += _children[index]._alpha;
                            _pixelCount += _children[index]._pixelCount;
                            ++children;
                            _children[index] = null;
                        }
                    }

                    // Now change this to a leaf node
                    _leaf = true;

                    // Return the number of nodes to decrement the leaf count by
                    return (children - 1);
                }

                /// <summary>
                /// 	Traverse the tree, building up the color palette
                /// </summary>
                /// <param name = "palette">The palette</param>
                /// <param name = "paletteIndex">The current palette index</param>
                public void ConstructPalette(ArrayList palette, ref int paletteIndex)
                {
                    // A leaf's colour is each channel sum divided by its pixel count, in integer
                    // division: two pixels with R 100 and 201 give 301 / 2 = 150. Every leaf has
                    // at least one pixel, since it is created during a descent that then counts
                    // one.
                    if (_leaf)
                    {
                        // Consume the next palette index
                        _paletteIndex = paletteIndex++;
                        // And set the color of the palette entry
                        palette.Add(Color.FromArgb(_alpha/_pixelCount, _red/_pixelCount, _green/_pixelCount,
                            _blue/_pixelCount));
                    }
                    else
                    {
                        // Loop through children looking for leaves
                        for (var index = 0; index < maxIndex; index++)
                        {
                            if (null != _children[index])
                            {
                                _children[index].ConstructPalette(palette, ref paletteIndex);
                            }
                        }
                    }
                }

                /// <summary>
                /// 	Return the palette index for the passed color
                /// </summary>
                public unsafe int GetPaletteIndex(Color32* pixel, int level)
                {
                    // A leaf returns its own index; a merged leaf answers for every colour that
                    // went below it.
                    var paletteIndex = _paletteIndex;
                    if (!_leaf)
                    {
                        var shift = 7 - level;
                        // Same index as in AddColor, so the lookup follows the path the colour
                        // took when it was added.
                        var index = ((((*pixel).Alpha & mask[level]) >> (shift - 3))
                                     | (((*pixel).Red & mask[level]) >> (shift - 2))
                                     | (((*pixel).Green & mask[level]) >> (shift - 1))
                                     | (((*pixel).Blue & mask[level]) >> shift));
                        // Only colours that went through the first pass can be looked up; any
                        // other colour runs out of path and throws.
                        if (null != _children[index])
                        {
                            paletteIndex = _children[index].GetPaletteIndex(pixel, level + 1);
                        }
                        else
                            throw new Exception("Didn't expect this!");
                    }
                    return paletteIndex;
                }

                /// <summary>
                /// 	Increment the pixel count and add to the color information
                /// </summary>
                /// <param name="pixel"></param>
                public unsafe void Increment(Color32* pixel)
                {
                    _pixelCount++;
                    _red += (*pixel).Red;
                    _green += (*pixel).Green;
                    _blue += (*pixel).Blue;
                    _alpha += (*pixel).Alpha;
                }

                #region Private member variables

                private bool _leaf;
                private int _pixelCount;
                private int _red;
                private int _green;
                private int _blue;
                private int _alpha;
                private OctreeNode[] _children;
                private OctreeNode _nextReducible;
                private int _paletteIndex;

                #endregion
            }

            #region Private member variables

            private OctreeNode _root;
            private int _leafCount;
            private OctreeNode[] _reducibleNodes;
            private int _maxColorBits;
            private OctreeNode _previousNode;
            private int _previousColor;

            #endregion
        }

        #endregion

        #region Private member variables

        private Octree _octree;
        private int _maxColors;

        #endregion
    }
}
