// A 64-bit DLL with C++ classes for the tests, built with its PDB and without a C runtime.
class Shape
{
public:
    Shape(int sides) : sides(sides) {}
    int Sides() const { return sides; }
    virtual int Area() const { return 0; }
protected:
    int sides;
};

class Square : public Shape
{
public:
    Square(int edge) : Shape(4), edge(edge) {}
    int Area() const override { return edge * edge; }
    static int Count;
private:
    int edge;
};

int Square::Count = 0;

namespace Geometry
{
    class Calculator
    {
    public:
        __declspec(noinline) int Total(const Shape &first, const Shape &second)
        {
            Square::Count++;
            return first.Area() + second.Area() + first.Sides();
        }
    };
}

extern "C" __declspec(dllexport) int Measure(int edge)
{
    Square square(edge);
    Shape shape(3);
    Geometry::Calculator calculator;
    return calculator.Total(square, shape);
}

extern "C" int __stdcall DllMain(void *instance, unsigned int reason, void *reserved)
{
    return 1;
}
