EXE = src/bin/Debug/BeautoBalancer2Bulider.exe
TESTS = tests/bin/Debug/BeautoBalancer2Bulider.Tests.dll

all: $(EXE) src/bin/Debug/libCBB022HIDSDK.so

# The stand-in for the device's library (stubs/), beside the program and the copy the tests load.
%/libCBB022HIDSDK.so: stubs/CBB022HIDSDK.c
	mkdir -p $*
	gcc -shared -fPIC -o $@ $<

$(EXE): $(wildcard src/*.cs src/*.resx src/*.csproj src/Properties/*.cs)
	xbuild /nologo /v:minimal src/BeautoBalancer2Bulider.csproj

$(TESTS): $(EXE) $(wildcard tests/*.cs tests/*.csproj)
	xbuild /nologo /v:minimal tests/BeautoBalancer2Bulider.Tests.csproj

test: $(TESTS) tests/bin/Debug/libCBB022HIDSDK.so
	xvfb-run -a nunit-console -nologo -noshadow $(TESTS)

run: all
	mono $(EXE)

.PHONY: all test run
