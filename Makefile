EXE = src/bin/Debug/BeautoBalancer2Bulider.exe
TESTS = tests/bin/Debug/BeautoBalancer2Bulider.Tests.dll

all: $(EXE)

$(EXE): $(wildcard src/*.cs src/*.resx src/*.csproj src/Properties/*.cs)
	xbuild /nologo /v:minimal src/BeautoBalancer2Bulider.csproj

$(TESTS): $(EXE) $(wildcard tests/*.cs tests/*.csproj)
	xbuild /nologo /v:minimal tests/BeautoBalancer2Bulider.Tests.csproj

test: $(TESTS)
	xvfb-run -a nunit-console -nologo -noshadow $(TESTS)

run: $(EXE)
	mono $(EXE)

.PHONY: all test run
