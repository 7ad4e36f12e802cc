/*
 * A jigsaw-style piece that the player selects, rotates and drags into place. Start remembers the
 * authored position as the target, then randomly turns and scatters the piece. The first click
 * highlights the piece, and MosaicController restores the other pieces' outlines; later clicks on
 * the same piece turn it a quarter turn. Dragging follows the mouse, and once the piece is upright
 * and within 0.2 units of its target, it snaps there and is locked.
 */
using UnityEngine;

namespace Mosaic
{
    [RequireComponent(typeof(PolygonCollider2D), typeof(SpriteRenderer))]
    public class MosaicPiece : MonoBehaviour
    {
        [SerializeField]
        private Mosaic partMosaic;

        [SerializeField, ColorUsage(true, true)]
        private Color colorOutLine;
        [SerializeField, ColorUsage(true, true)]
        private Color colorDragged;

        /// <summary>
        /// Static, so it is shared by every piece and only one piece counts as selected at a time.
        /// </summary>
        private static MosaicPiece _selectedPiece;
        private bool _isDragged;
        private bool _isPlace;
        private Vector3 _place;
        private Material _material;
        private static readonly int OutlineColor = Shader.PropertyToID("_OutlineColor");
        private static readonly int OutlineEnabled = Shader.PropertyToID("_OutlineEnabled");
        private PolygonCollider2D _polygonCollider2D;
        private SpriteRenderer _spriteRenderer;

        void Start()
        {
            gameObject.SetActive(true);
            
            if (!isActiveAndEnabled)
                return;
            
            // Must be read before the scatter below, because this authored position is the snap
            // target.
            _place = transform.position;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _material = GetComponent<SpriteRenderer>()
                .material;

            _material.SetFloat(OutlineEnabled, 1);
            _material.SetColor(OutlineColor, colorOutLine);

            _polygonCollider2D = GetComponent<PolygonCollider2D>();

            _polygonCollider2D.enabled = true;

            // Integer Random.Range excludes its maximum, so this gives 1 to 3 quarter turns and a
            // piece never starts upright.
            Rotate(Random.Range(1,4));
            // x lands in [-0.5, 1.5] and y in [-1.5, 2.5].
            transform.position = 
                new Vector3(
                    Random.Range(1f,3f)-1.5f, 
                    Random.Range(1f,5f)-2.5f, 
                    0.0f);
        }

        public void PaintMosaic()
        {
            if (_selectedPiece == this)
                return;
            
            _material.SetColor(OutlineColor, colorOutLine);
            
        }
       
        
        private void OnMouseDown()
        {
            if (_selectedPiece != this)
            {
                _material.SetColor(OutlineColor, colorDragged);
                _selectedPiece = this;
                _isDragged = false;
            }
            
            MosaicController.Instance.PaintMosaic();
            // True only if this piece was already selected before this click, so the first click
            // selects and later clicks rotate.
            if (_isDragged)
            {
                Rotate();
            }

            _isDragged = true;
            
        }

        private void OnMouseDrag()
        {
            if(_isPlace)
                return;
            
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(mousePos.x, mousePos.y, 0);
            if (Vector3.Distance(transform.position, _place) < 0.2f)
            {
                // This is an exact comparison: the piece snaps only once enough turns bring every
                // Euler angle back to zero.
                if (transform.rotation.eulerAngles == Vector3.zero)
                {
                    PlacePiece();
                }
            }
        }

        private void OnMouseUp()
        {

        }
        
        private void PlacePiece()
        {
            _isPlace = true;
            // With the collider off, the piece gets no further mouse events; _isPlace also stops
            // any drag already under way.
            _polygonCollider2D.enabled = false;
            transform.position = _place;
            _spriteRenderer.sortingOrder = -1;
            _material.SetFloat(OutlineEnabled, 0);
        }

        private void Rotate(int rotationCount=1)
        {
            // Turns about the piece's own position by -90 degrees per count; for example, 3 gives
            // -270.
            transform.RotateAround(transform.position, Vector3.forward, -90 * rotationCount);
        }
    }
}
