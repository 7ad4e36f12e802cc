/*
 * Adds a periodic glow sweep to a highlight: each renderer is switched to an advanced material
 * whose gradient offset moves from -10 to 10 over successive frames, framed to the bounding
 * renderer. A static counter shared by every instance limits how many sweeps run at once, and each
 * sweep schedules the next after a random pause.
 */
using System.Collections;
using Level;
using UnityEngine;

public class AdvancedHighlight : Highlight
{
    [SerializeField] private Material _advancedMaterial;
    [SerializeField] private Renderer _boundingRenderer;
    [SerializeField] private float _gradientOpacity;
    [SerializeField] private Vector2 _gradientTiling;
    [SerializeField] private float _gradientRotation;

    private Coroutine _glowCoroutine;
    private bool _glow;

    /// <summary>
    /// Shared by all instances; an instance waits while more than three sweeps run, so at most four
    /// run together.
    /// </summary>
    public static int ConcurrentGlows = 0;
    
    private static readonly int Offset = Shader.PropertyToID("_Offset");
    private static readonly int Opacity = Shader.PropertyToID("_Opacity");
    private static readonly int GradientTiling = Shader.PropertyToID("_Gradient_tiling");
    private static readonly int GradienOffset = Shader.PropertyToID("_Gradien_offset");
    private static readonly int Rotation = Shader.PropertyToID("_Rotation");
    private static readonly int Tiling = Shader.PropertyToID("_Tiling");

    protected override void Awake()
    {
        base.Awake();
    }

    private void ShowAdvancedMaterial()
    {
        Vector4 gradientOffset = new Vector4(0, -10, 0, 0);
        UpdateGlow(gradientOffset);
        _glowCoroutine = StartCoroutine(Glow());
    }
    

    /// <summary>
    /// Gives back this instance's slot in ConcurrentGlows only if it holds one, then restores the
    /// plain highlight material on every renderer.
    /// </summary>
    private void HideAdvancedMaterial()
    {
        if (_glow)
        {
            ConcurrentGlows--;
            _glow = false;
        }
        StopCoroutine(_glowCoroutine);
        foreach (var spriteRenderer in Renderers)
        {
            spriteRenderer.material = HighlightMaterial;
        }
    }

    private IEnumerator Glow()
    {
        var wait = new WaitForSeconds(15);
        var waitForEndOfFrame = new WaitForEndOfFrame();
        // Staggers instances with a first delay of 5 to 30 seconds.
        yield return new WaitForSeconds(Random.Range(5f, 30f));
        while (ConcurrentGlows > 3)
        {
            yield return wait;
        }
        ConcurrentGlows++;
        _glow = true;
        Vector4 gradientOffset = new Vector4(0, -10, 0, 0);
        // Steps of 0.4 take the offset from -10 to 10 in 50 frames.
        while (gradientOffset.y < 10)
        {
            yield return waitForEndOfFrame;
            gradientOffset.y += 0.4f;
            UpdateGlow(gradientOffset); 
        }

        _glow = false;
        ConcurrentGlows--;
        yield return new WaitForSeconds(Random.Range(20f, 30f));
        // The new coroutine is stored so that HideAdvancedMaterial stops whichever cycle is
        // current.
        _glowCoroutine = StartCoroutine(Glow());
    }

    private void UpdateGlow(Vector4 gradientOffset)
    {
        foreach (var spriteRenderer in Renderers)
        {
            // Reading material afterwards gives each renderer its own instance, so per-renderer
            // tiling and offset do not overwrite one another.
            spriteRenderer.material = _advancedMaterial;
            var parentBounds = _boundingRenderer.bounds;
            var childBounds = spriteRenderer.bounds;
            // Ratio of this renderer's size to the bounding renderer's; widths 2 and 4 give a
            // tiling of 0.5.
            var tiling = new Vector2(childBounds.size.x / parentBounds.size.x, childBounds.size.y / parentBounds.size.y);
            spriteRenderer.material.SetVector(Tiling, tiling);
            Vector2 offset = new Vector2();
            // Centres the smaller tile, then shifts it by the centre difference in tile units;
            // with equal centres and tiling 0.5 the offset is 0.25.
            offset.x = (1 - tiling.x)/2f;
            offset.y = (1 - tiling.y)/2f;
            offset.x -= (_boundingRenderer.bounds.center.x - childBounds.center.x) / childBounds.size.x * tiling.x;
            offset.y -= (_boundingRenderer.bounds.center.y - childBounds.center.y) / childBounds.size.y * tiling.y;
            spriteRenderer.material.SetVector(Offset, offset);
            spriteRenderer.material.SetFloat(Opacity, _gradientOpacity);
            spriteRenderer.material.SetVector(GradientTiling, _gradientTiling);
            spriteRenderer.material.SetVector(GradienOffset, gradientOffset);
            spriteRenderer.material.SetFloat(Rotation, _gradientRotation);
        }
    }

    protected override void StartHighlight()
    {
        base.StartHighlight();
       
    }
    
    protected override void StopHighlight()
    {
        base.StopHighlight();
       
    }
}
