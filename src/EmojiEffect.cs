/*
 * Places sprite images over the placeholder quads of a Text's rich-text emoji tags, in play mode
 * only. ModifyMesh reads the text's vertex stream and rebuilds the tag list from the regex
 * matches, then marks the effect dirty. The next Update returns the previous images to a
 * per-sprite pool and positions one pooled or new Image per tag. Init must run first, because
 * every collection and the font-size baseline are created there. UnInit returns the live images
 * and destroys all pooled objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EmojiEffect : BaseMeshEffect
{
    public Gravity.SpriteTable spriteTable;
    public Vector2 pivotOffset;
    public bool useFontColor;
    public bool enableDebug;
    /// <summary>
    /// Set by Init and cleared by UnInit; ModifyMesh and Update do nothing while it is false.
    /// </summary>
    private bool initFlag;
    /// <summary>
    /// Set by ModifyMesh and cleared by Update once images have been laid out again.
    /// </summary>
    private bool dirtyFlag;
    /// <summary>
    /// Font size captured in Init; scale is measured against it.
    /// </summary>
    private int refFontSize;
    private float scale;

    public class TagItem
    {
        public int charIndex;
        public Vector3 position;
        public Vector2 size;
        public Vector3 offset;
        public string spriteName;
        public Image image;
    }

    private Text target;
    private List<TagItem> tagList;
    private List<UIVertex> vboList;
    /// <summary>
    /// Images from the previous tag list, waiting to be returned to the pool on the next Update.
    /// </summary>
    private List<Image> pendingList;
    /// <summary>
    /// Pool keyed by sprite, so a dequeued image already shows the right sprite.
    /// </summary>
    private Dictionary<Sprite, Queue<Image>> imagePool;
    private static Regex TagRegex;
    /// <summary>
    /// Length of the transparent color opening tag. Adding it to a match index gives the index of
    /// the quad character itself.
    /// </summary>
    private static readonly int TagOffset;
    /// <summary>
    /// Each character occupies six vertices (two triangles) in the UI vertex stream.
    /// </summary>
    private const int IndexNumberPerChar = 6;

    protected override void Start()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        Init();
    }

    protected override void OnDestroy()
    {
        if (!initFlag)
        {
            return;
        }
        UnInit();
    }

    private void Update()
    {
        if (!Application.isPlaying || !initFlag)
        {
            return;
        }

        if (!dirtyFlag)
        {
            return;
        }

        if (enableDebug)
        {
            Debug.Log("Update");
        }

        // Releasing before creating lets images from the old layout be reused for the new one in
        // the same frame.
        foreach (var image in pendingList)
        {
            ReleaseImage(image);
        }
        pendingList.Clear();

        foreach (var tag in tagList)
        {
            tag.image = CreateImage(tag.spriteName);
            if (tag.image == null)
            {
                continue;
            }
            // Offsets follow the font-size change since Init. With a reference size of 20 and a
            // current size of 30, scale is 1.5 and an offset of (4, 0) becomes (6, 0).
            Vector3 offset = (tag.offset + (Vector3)pivotOffset) * scale;
            tag.image.rectTransform.anchoredPosition = tag.position + offset;
            tag.image.rectTransform.sizeDelta = tag.size;
            if (useFontColor)
            {
                tag.image.color = target.color;
            }
            else
            {
                // White keeps the sprite's own colors, and only the text's alpha is carried over.
                Color imageColor = Color.white;
                imageColor.a = target.color.a;
                tag.image.color = imageColor;
            }
        }

        dirtyFlag = false;
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!Application.isPlaying || !initFlag)
        {
            return;
        }

        if (enableDebug)
        {
            Debug.Log("ModifyMesh");
        }

        vboList.Clear();
        vh.GetUIVertexStream(vboList);
        // UpdateTagList reads the vertex positions from vboList, which is filled just above.
        UpdateTagList(target.text, vboList.Count);

        scale = (float)target.fontSize / refFontSize;
        dirtyFlag = true;
    }

    private void Init()
    {
        if (enableDebug)
        {
            Debug.Log("Init");
        }

        initFlag = true;

        target = graphic as Text;
        if (target == null)
        {
            Debug.LogError("Target graphic is not Text");
        }
        // The size at Init becomes the baseline for the scale; scale starts at 1.
        refFontSize = target.fontSize;
        scale = 1f;

        tagList = new List<TagItem>();
        vboList = new List<UIVertex>();
        pendingList = new List<Image>();
        imagePool = new Dictionary<Sprite, Queue<Image>>();
    }

    private void UnInit()
    {
        if (enableDebug)
        {
            Debug.Log("UnInit");
        }

        initFlag = false;

        foreach (var tag in tagList)
        {
            ReleaseImage(tag.image);
        }
        foreach (var image in pendingList)
        {
            ReleaseImage(image);
        }

        tagList.Clear();
        pendingList.Clear();

        foreach (var item in imagePool)
        {
            foreach (var image in item.Value)
            {
                Destroy(image.gameObject);
            }
        }
        imagePool.Clear();
    }

    /// <summary>
    /// Moves the current images to pendingList and re-parses the tags. A tag is kept only if its
    /// six vertices start inside the stream. With 60 vertices, charIndex 9 (54 &lt; 60) is kept and
    /// charIndex 10 (60 &lt; 60) is dropped. Each kept tag's size and center come from its quad's
    /// vertices.
    /// </summary>
    private void UpdateTagList(string text, int maxCount)
    {
        foreach (var tag in tagList)
        {
            pendingList.Add(tag.image);
        }
        tagList.Clear();

        foreach (Match match in TagRegex.Matches(text))
        {
            int charIndex = match.Index + TagOffset;
            if (charIndex * IndexNumberPerChar < maxCount)
            {
                Group capture;

                var name = match.Groups["name"].Value;

                 var offsetX = 0f;
                capture = match.Groups["offsetx"];
                if (capture.Success)
                {
                    // Invariant culture parses "1.5" the same way on every locale. A value the
                    // character class admits but float.Parse rejects, such as "1.2.3", throws.
                    offsetX = float.Parse(capture.Value, System.Globalization.CultureInfo.InvariantCulture);
                }

                var offsetY = 0f;
                capture = match.Groups["offsety"];
                if (capture.Success)
                {
                    offsetY = float.Parse(capture.Value, System.Globalization.CultureInfo.InvariantCulture);
                }

                var item = new TagItem();
                item.charIndex = charIndex;
                item.spriteName = name;
                item.offset = new Vector3(offsetX, offsetY);
                tagList.Add(item);
            }
        }

        foreach (var tag in tagList)
        {
            int vertexIndex = tag.charIndex * IndexNumberPerChar;
            // Vertices 0 and 1 give the width and vertices 0 and 4 the height. Indices 0 and 2 are
            // diagonal corners, so their midpoint is the quad's center.
            float width = Vector3.Distance(vboList[vertexIndex].position, vboList[vertexIndex + 1].position);
            float height = Vector3.Distance(vboList[vertexIndex].position, vboList[vertexIndex + 4].position);
            tag.size = new Vector2(width, height);
            tag.position = (vboList[vertexIndex].position + vboList[vertexIndex + 2].position) / 2;
        }
    }

    private Image CreateImage(string spriteName)
    {
        // An unknown name logs an error and yields null, and Update then skips that tag.
        var sprite = spriteTable.GetSprite(spriteName);
        if (sprite == null)
        {
            Debug.LogError($"Invalid sprite name {spriteName}", gameObject);
            return null;
        }

        Queue<Image> queue;
        if (!imagePool.TryGetValue(sprite, out queue))
        {
            queue = new Queue<Image>();
            imagePool.Add(sprite, queue);
        }

        if (queue.Count > 0)
        {
            var image = queue.Dequeue();
            image.gameObject.SetActive(true);
            return image;
        }

        var newImage = CreateDefaultImage();
        newImage.sprite = sprite;
        newImage.name = $"Emoji_{sprite.name}";
        return newImage;
    }

    private Image CreateDefaultImage()
    {
        // The new object is parented under the text with worldPositionStays false, so
        // anchoredPosition is in the text's local space. It takes the text's layer.
        var go = DefaultControls.CreateImage(new DefaultControls.Resources());
        go.layer = gameObject.layer;
        go.transform.SetParent(transform, false);

        var image = go.GetComponent<Image>();
        image.preserveAspect = true;
        // The emoji image does not take raycasts.
        image.raycastTarget = false;

        return image;
    }

    /// <summary>
    /// The pool entry always exists, because CreateImage creates it for every sprite it hands out.
    /// </summary>
    private void ReleaseImage(Image image)
    {
        if (image == null)
        {
            return;
        }
        imagePool[image.sprite].Enqueue(image);
        image.gameObject.SetActive(false);
    }

    /// <summary>
    /// The pattern matches a self-closing quad tag with a name, wrapped in a fully transparent
    /// color tag. Optional size, offsetx and offsety attributes can follow the name.
    /// </summary>
    static EmojiEffect()
    {
        TagRegex = new Regex(
            "<color=\"\\#00000000\"><quad\\sname=(?<name>[\\w-]+)(\\ssize=(?<size>[+-\\.\\d]+))?(\\soffsetx=(?<offsetx>[+-\\.\\d]+))?(\\soffsety=(?<offsety>[+-\\.\\d]+))?\\s/></color>");
        TagOffset = "<color=\"#00000000\">".Length;
    }
}
